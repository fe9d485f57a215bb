/*
 * Wraps an Animator in one typed helper per animator parameter: float, bool or trigger, each
 * looked up by its name. The helpers are built once in the constructor from the same Animator.
 * Each string must match a parameter in the Animator's controller. It is a plain class, so an
 * owner must create it with an Animator.
 */
using UnityEngine;
using Ixralin;

public class PlayerAnimController {
    /// <summary>
    /// Set only by the constructor.
    /// </summary>
    public Animator Animator { get; private set; }
    public AnimFloatController HorizontalSpeed;
    public AnimBoolController Crouch;
    public AnimBoolController Arm;
    public AnimBoolController Invisible;
    public AnimTriggerController Dead;
    public AnimFloatController Gas;
    public AnimFloatController GasPressed;
    public AnimFloatController Yaw;
    public AnimBoolController Captured;
    public AnimBoolController Electro;
    public AnimBoolController Aim;
    public AnimFloatController WeaponBlending;

    public PlayerAnimController(Animator animator) {
        Animator = animator;
        HorizontalSpeed = new AnimFloatController(animator, "HorizontalSpeed");
        Crouch = new AnimBoolController(animator, "Crouch");
        Arm = new AnimBoolController(animator, "Arm");
        Invisible = new AnimBoolController(animator, "Invisible");
        Dead = new AnimTriggerController(animator, "Dead");
        Gas = new AnimFloatController(animator, "Gas");
        GasPressed = new AnimFloatController(animator, "GasPressed");
        Yaw = new AnimFloatController(animator, "Yaw");
        Captured = new AnimBoolController(animator, "Captured");
        Electro = new AnimBoolController(animator, "Electro");
        Aim = new AnimBoolController(animator, "Aim");
        WeaponBlending = new AnimFloatController(animator, "WeaponBlending");
    }
}
