/*
 * Input enums: keyboard or controller, Xbox buttons, and Xbox axes, each starting with None.
 */
using UnityEngine;

namespace Ixralin.Inputs
{
	public enum InputType { Keyboard, Controller };

	public enum XboxControllerButtons
	{
		None,
		A, B, X, Y,
		Leftstick, Rightstick,
		View, Menu,
		LeftBumper, RightBumper,
		DPadLeft, DPadRight, DPadUp, DPadDown,
	}

    public enum XboxControllerAxes
    {
		None,
		LeftstickHorizontal, LeftstickVertical,
		DpadHorizontal, DpadVertical,
		RightstickHorizontal, RightstickVertical,
		LeftTrigger, RightTrigger,
		/// <summary>
		/// Set apart from the sequential axes, which run 0 to 8, so 100 and 101 never clash with
		/// them.
		/// </summary>
		LefStickOrDpadHorizontal = 100, LefStickOrDpadVertical = 101,
    }
}
