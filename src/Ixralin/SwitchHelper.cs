/*
 * Defines four switch labels, A to D, and a pair of boolean flags.
 */
namespace Ixralin
{
    public enum SwitchEnum { A, B, C, D }
    public struct SwitchPair
    {
        public bool first;
        public bool second;
    }

}
