using UnityEngine;

namespace Tiled2Unity
{
    // All layers inherit from this
    public abstract class Layer : MonoBehaviour
    {
        /// <summary>
        /// Offset is shared by every layer kind derived from this base.
        /// </summary>
        public Vector2 Offset;
    }
}
