/*
 * Holds one inventory entry: a count, a saved string and an optional attached MonoBehaviour.
 * SaveData and LoadData pass that component's state through serialized_data when it implements
 * ISerializableBasic, and GetStatus builds a translated ammo line when it is an IWeapon.
 */
using Ixralin;
using UnityEngine;

public class InventoryItemData
{
    const string kStatusAmount = "UI.Inv.StatusAmount";

    UnityEngine.MonoBehaviour monoBehaviour;

    public int amount = 0;

    public string serialized_data = "";

    public MonoBehaviour GetMonoBehaviour()
    {
        return monoBehaviour;
    }

    public void SetMonoBehaviour(MonoBehaviour monoBehaviour)
    {
        this.monoBehaviour = monoBehaviour;
    }

    public void SaveData()
    {
        // A component without ISerializableBasic leaves serialized_data as it was.
        if (monoBehaviour is ISerializableBasic sb)
        {
            serialized_data = sb.Serialize();
        }
    }

    public void LoadData()
    {
        if (monoBehaviour is ISerializableBasic sb)
        {
            sb.Deserialize(serialized_data);
        }
    }

    public string GetStatus()
    {
        MonoBehaviour monobehaviour = GetMonoBehaviour();

        // Unity's bool check also treats a destroyed component as absent.
        if (monobehaviour)
        {
            var weapon = monobehaviour as IWeapon;            
            if (weapon != null)
            {
                // Reading the status overwrites amount with the weapon's internal ammo.
                amount = weapon.GetInternAmmo();
                return Translator.Instance[kStatusAmount, amount];
            }
        }
        // With no component, or one that is not a weapon, the status is empty.
        return "";
    }

}
