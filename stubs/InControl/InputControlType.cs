// Stand-in for InControl's InputControlType: the ids of a game pad's controls that the game names.
namespace InControl
{
    public enum InputControlType
    {
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        LeftStickButton,

        RightStickUp,
        RightStickDown,
        RightStickLeft,
        RightStickRight,
        RightStickButton,

        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,

        LeftTrigger,
        RightTrigger,
        LeftBumper,
        RightBumper,

        Action1,
        Action2,
        Action3,
        Action4,
        Start,
        Options,
        Pause,
        Menu,
        Share,
        View
    }
}
