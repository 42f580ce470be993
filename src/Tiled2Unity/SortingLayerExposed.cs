/*
 * Empty component that declares no fields or behaviour of its own.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class SortingLayerExposed : MonoBehaviour
    {

    }
}
