using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// The shape kind is carried by the type alone.
    /// </summary>
    public class PolylineObject : TmxObject
    {
        // Polyline objects don't need to hold anything special
    }
}
