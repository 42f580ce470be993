using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// The layer kind is carried by the type alone.
    /// </summary>
    public class GroupLayer : Layer
    {
        // Group Layers don't need to hold anything special
    }
}
