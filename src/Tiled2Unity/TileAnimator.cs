using UnityEngine;

namespace Tiled2Unity
{
    // This behaviour is added to tiles that animate
    public class TileAnimator : MonoBehaviour
    {
        public float StartTime = -1f;
        public float Duration = -1f;
        /// <summary>
        /// TotalAnimationTime must be positive before Update runs, or the wrap loop never ends.
        /// </summary>
        public float TotalAnimationTime = -1f;

        private float timer; // timer of current animation
        private MeshRenderer meshRenderer;

        void Awake()
        {
            this.meshRenderer = this.GetComponent<MeshRenderer>();
        }

        void Start()
        {
            this.timer = 0f;
        }

        void Update()
        {
            // Advance our animation timer
            this.timer += Time.deltaTime;
            // A loop, not a single subtraction, keeps the timer within one cycle after a long
            // frame.
            while (this.timer > this.TotalAnimationTime)
            {
                this.timer -= this.TotalAnimationTime;
            }

            // turn visibility on/off
            this.meshRenderer.enabled = (this.timer >= this.StartTime && this.timer < (this.StartTime + this.Duration));
        }
    }
}
