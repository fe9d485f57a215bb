/*
 * Pairs one IInvokable with an array of IChecker objects attached to it.
 */
namespace Ixralin {
    public struct ConditionalInvokable
    {
        public IInvokable invokable;
        public IChecker[] checkers;

    }
}
