using UnityEngine;

namespace Tiled2Unity
{
    // Cludge: Base class that ows all top-level 'components' (Layer) which are components
    public class ImportBehaviour : MonoBehaviour
    {
        public string Tiled2UnityXmlPath = string.Empty;
        public string ExporterTiled2UnityVersion = "tiled2unity.version.not.set";

        /// <summary>
        /// This logs an error every frame while the object remains, so a leftover importer cannot
        /// go unnoticed.
        /// </summary>
        void Update()
        {
            Debug.LogError(string.Format("ImportBehaviour based on '{0}' left in scene after importing. Check if import was successful and remove this object from scene {1}", Tiled2UnityXmlPath, gameObject.name));
        }
    }
}
