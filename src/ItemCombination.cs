/*
 * Asset that records two item keys combining into a result key; the values are set in the
 * inspector and can only be read through the getters.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewItemCombination", menuName = "Ixralin Pressets/Inventory/ItemCombination")]
public class ItemCombination : ScriptableObject
{
    [SerializeField]
    string key1;

    [SerializeField]
    string key2;

    [SerializeField]
    string result;

    public string GetKey1()
    {
        return key1;
    }

    public string GetKey2()
    {
        return key2;
    }

    public string GetResult()
    {
        return result;
    }
}
