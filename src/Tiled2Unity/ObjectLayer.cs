using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// This adds only a Color field to the inherited Offset.
    /// </summary>
    public class ObjectLayer : Layer
    {
        public Color Color; // only useful during import
    }
}
