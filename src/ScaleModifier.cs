using UnityEngine;

/// <summary>
/// <para>Script that is attached to the background to make it fit the camera view.</para>
/// </summary>

public class ScaleModifier : MonoBehaviour {

    float modRatio;
    float widthOrtho;
    [Tooltip("The Orthographic width of the background. Calculated based onpixel size of the picture and the preset number of pixels per unit")]
    public float backgroundOrtho;

    private void Awake()
    {
        widthOrtho = 2 * Camera.main.orthographicSize * Camera.main.aspect;
        // Adds to a starting scale of 1; e.g. view width 20 and background 10 gives 1 more, a
        // scale of 2, twice the width.
        modRatio = widthOrtho / backgroundOrtho - 1; //-1 to counter the minus starting size

        transform.localScale += new Vector3(modRatio, modRatio, 0);
    }
}
