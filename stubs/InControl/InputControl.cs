// Stand-in for InControl's InputControl and TwoAxisInputControl: the state of one control or stick of a device.
namespace InControl
{
    /// <summary>
    /// One button or axis. Value is this frame's reading and LastValue the previous one; the
    /// pressed states follow from them. The keyboard-only machine has no device that feeds them,
    /// so they stay at rest.
    /// </summary>
    public class InputControl
    {
        public InputControl(InputControlType target)
        {
            Target = target;
        }

        public InputControlType Target { get; }

        public float Value { get; private set; }
        public float LastValue { get; private set; }

        public bool IsPressed { get { return Value != 0f; } }
        public bool WasPressed { get { return Value != 0f && LastValue == 0f; } }
        public bool WasReleased { get { return Value == 0f && LastValue != 0f; } }
    }

    /// <summary>
    /// A stick: X to the right and Y up, each in -1..1, 0 at rest.
    /// </summary>
    public class TwoAxisInputControl
    {
        public float X { get; private set; }
        public float Y { get; private set; }
    }
}
