using UnityEngine;
using UnityEngine.Tilemaps;

namespace Gamekit2D
{
    //This class works in conjunction with PlayerFootstepsAudioPlayer; it allows the designer to check the active surface based on the tile 
    //at the character's feet without casting any rays. Surface sound is determined by tile, using Tilemaps. It's NOT necessary to use 
    //this class for the purposes of surface audio. 
    public class AudioSurface : MonoBehaviour
    {
        /// <summary>
        /// Tile this surface matches against the tile under the character's feet to pick the
        /// footstep sound.
        /// </summary>
        public TileBase tile;
    }
}
