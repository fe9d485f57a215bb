// Stand-in for InControl's InputControlType: the ids of a game pad's controls.
namespace InControl
{
    public enum InputControlType
    {
        None,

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

        Back,
        Start,
        Select,
        System,
        Options,
        Pause,
        Menu,
        Share,
        View,
        Home,

        LeftStickX,
        LeftStickY,
        RightStickX,
        RightStickY,
        DPadX,
        DPadY
    }
}
