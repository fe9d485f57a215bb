// Stand-in for InControl's InputControl and TwoAxisInputControl: the state of one control or stick of a device.
namespace InControl
{
    /// <summary>
    /// One button or axis. Value is this frame's reading and LastValue the previous one; the
    /// pressed states follow from them. The host sets the next reading, which the device takes
    /// on at its first read in the next frame.
    /// </summary>
    public class InputControl
    {
        float next_value_;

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

        internal void Set(bool held)
        {
            next_value_ = held ? 1f : 0f;
        }

        internal void Commit()
        {
            LastValue = Value;
            Value = next_value_;
        }
    }

    /// <summary>
    /// A stick: X to the right and Y up, each in -1..1, 0 at rest, from its four directions.
    /// </summary>
    public class TwoAxisInputControl
    {
        readonly InputControl left_, right_, down_, up_;

        public TwoAxisInputControl(InputControl left, InputControl right, InputControl down, InputControl up)
        {
            left_ = left;
            right_ = right;
            down_ = down;
            up_ = up;
        }

        public float X { get { return right_.Value - left_.Value; } }
        public float Y { get { return up_.Value - down_.Value; } }
    }
}
