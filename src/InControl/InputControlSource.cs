/*
 * Reads a control's float value or boolean state from a given device.
 */
namespace InControl
{
    public interface InputControlSource
	{
		float GetValue( InputDevice inputDevice );
		bool GetState( InputDevice inputDevice );
	}
}
