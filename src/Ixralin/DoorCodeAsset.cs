/*
 * Scriptable asset type that holds a door code as an int value.
 */
using UnityEngine;

namespace Ixralin
{
	[CreateAssetMenu(menuName = "Ixralin Pressets/Door/DoorCode", fileName = "NewDoorCode")]
    public class DoorCodeAsset : variable_asset<int>
    {

    }
}
