/*
 * Receives equip and unequip callbacks, each passing the IWeapon concerned.
 */
namespace Ixralin
{
	public interface IInventoryListener
	{
		public void OnEquip(IWeapon weapon);
		public void OnUnequip(IWeapon weapon);
	}
}
