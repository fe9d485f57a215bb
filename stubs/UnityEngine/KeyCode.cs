// Stand-in for UnityEngine.KeyCode: the key codes that the game, its data and the tests name, with Unity's numeric values.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, M = 109, Q = 113, R = 114, S = 115, V = 118, W = 119, X = 120, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304, LeftControl = 306,
    }
}
