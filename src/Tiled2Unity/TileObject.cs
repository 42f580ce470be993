/*
 * Tile object component that adds the imported flip flags and final tile size to the TmxObject
 * data.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class TileObject : TmxObject
    {
        /// <summary>
        /// Flip flags as read from the Tmx data, unmodified.
        /// </summary>
        [Header("Tmx Tile Object Properties (Raw Data)")]
        public bool TmxFlippingHorizontal = false;
        public bool TmxFlippingVertical   = false;

        [Header("Tile Object Properties")]
        [Tooltip("Imported Tile Width (after scaling and transforms applied)")]
        public float TileWidth;
        [Tooltip("Imported Tile Height (after scaling and transforms applied)")]
        public float TileHeight;
    }
}
