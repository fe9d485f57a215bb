/*
 * Marks a map as available in UIMap when GetMap is called, either the current map or the one given
 * by sector and floor.
 */
using UnityEngine;

namespace Ixralin
{
	public class MapDownloader : MonoBehaviour 
	{
		public enum MapChoice
		{
			CurrentMap,
			Other
		}
		
		public MapChoice map_choice_ = MapChoice.CurrentMap;
		
		/// <summary>
		/// Hidden unless another map is chosen.
		/// </summary>
		[HideIf("map_choice_", MapChoice.CurrentMap, DrawIfAttribute.DisablingType.DontDraw)]
		public int sector_;
		[HideIf("map_choice_", MapChoice.CurrentMap, DrawIfAttribute.DisablingType.DontDraw)]
		public int floor_;


		/// <summary>
		/// Does nothing when UIMap has no instance.
		/// </summary>
		public void GetMap()
		{
			if (map_choice_ == MapChoice.CurrentMap)
			{
				UIMap.Instance?.SetMapAvailable(true);
			}
			else
			{
				UIMap.Instance?.SetMapAvailable(sector_, floor_, true);
			}
		}
    }
}
