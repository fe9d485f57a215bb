/*
 * Exposes a weapon's float blending value and GetInternAmmo integer count.
 */
namespace Ixralin
{
	public interface IWeapon
	{
		public float GetBlendingValue();
		public int GetInternAmmo();
	}
}
