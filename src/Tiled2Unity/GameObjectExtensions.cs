/*
 * Extension method that returns the GameObject's existing component of type T, adding one only
 * when none is found.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T comp = gameObject.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }

            // Add the component
            return gameObject.AddComponent<T>();            
        }
    }
}
