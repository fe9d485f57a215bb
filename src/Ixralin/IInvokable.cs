/*
 * Declares a parameterless Invoke; ConditionalInvokable pairs one with its checkers.
 */
namespace Ixralin {
    public interface IInvokable
    {
        public void Invoke();
    }
}
