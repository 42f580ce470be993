using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// Base of the imported map objects; each shape kind derives from it.
    /// </summary>
    public class TmxObject : MonoBehaviour
    {
    }
}
