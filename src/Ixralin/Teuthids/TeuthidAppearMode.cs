/*
 * Asset that holds one float for a teuthid appear mode, read through GetAnimValue.
 */
using UnityEngine;

namespace Ixralin.Teuthids
{
	[CreateAssetMenu(fileName = "NewTeuthidAppearMode", menuName = "Ixralin Pressets/Teuthid/AppearMode")]
	public class TeuthidAppearMode : ScriptableObject
	{
		[SerializeField] float anim_value_ = 1f;

		public float GetAnimValue() { return anim_value_; }
	}
}
