/*
 * An inspector-set description of one animator parameter: its Animator, name and type. Of the
 * bool, integer and float value fields, only the one matching the chosen type is drawn, and none
 * is drawn for Trigger.
 */
using UnityEngine;
using Ixralin;
using Ixralin.Commands;

namespace Ixralin
{
    public class SetAnimatorParams : MonoBehaviour
    {
        /// <summary>
        /// Unity serializes enum fields by number, so changing these explicit values would change
        /// what saved components read.
        /// </summary>
        enum ValueType
        {
            Trigger = 0,
            Bool = 1000,
            Integer = 2000,
            Float = 3000,
        }

        [SerializeField] private Animator animator_;
        [SerializeField] string name_;
        [SerializeField] ValueType type_ = ValueType.Bool;
        [SerializeField, DrawIf("type_", ValueType.Bool, DrawIfAttribute.DisablingType.DontDraw)] bool bool_;
        [SerializeField, DrawIf("type_", ValueType.Integer, DrawIfAttribute.DisablingType.DontDraw)] int integer_;
        [SerializeField, DrawIf("type_", ValueType.Float, DrawIfAttribute.DisablingType.DontDraw)] float float_;
    }
}
