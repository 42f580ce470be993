using UnityEngine;

namespace Tiled2Unity
{
    /* This class is not used.
     * This script exists to provide an example of how to enable GPU Instancing when /manually/ using
     * materials to change some per-instance shader property (like color) and MaterialPropertyBlock.
     * 
     * NOTE: Using a per-mesh Sorting Layer requires its own MaterialPropertyBlock, which would conflict
     * with code here. See 'ProtectedPropertyBlock'!
     * 
     * Tiled2Unity doesn't require this class but it is here for the accompanying example project.
     */
    [ExecuteInEditMode] // Just so we can see changes in Editor
    public class GPUInstancing : MonoBehaviour
    {
        /// <summary>
        /// Opacity becomes the alpha of the per-renderer _Color.
        /// </summary>
        [Range(0, 1)]
        public float Opacity = 1f;

        void Awake()
        {
            this.SetPropertyBlock();
        }

        /// <summary>
        /// OnValidate reruns the setup whenever an inspector value changes in the editor.
        /// </summary>
        void OnValidate()
        {
            this.SetPropertyBlock();
        }

        void SetPropertyBlock()
        {
            MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
            // Without a MeshRenderer on this object, nothing happens.
            if (meshRenderer != null)
            {
                // A fresh block replaces any block already on the renderer, so other properties
                // set that way are dropped.
                MaterialPropertyBlock block = new MaterialPropertyBlock();
                block.SetColor("_Color", new Color(1f, 1f, 1f, this.Opacity));
                meshRenderer.SetPropertyBlock(block);
            }
        }
    }
}
