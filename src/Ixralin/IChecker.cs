/*
 * Declares a parameterless boolean check; ConditionalInvokable holds arrays of these.
 */
namespace Ixralin {
    public interface IChecker
    {
        public bool Check();
    }
}
