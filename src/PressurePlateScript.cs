using UnityEngine;

/// <summary>
/// This guarantees the SpriteRenderer that Awake looks up.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
/// <summary>
/// The script is on the prefab PressurePlate
/// </summary>
public class PressurePlateScript : MonoBehaviour
{
    private SpriteRenderer rend;    //We need this to change the sprite when clicked

    [Tooltip("Array of Objects that this pressure plate will open.")]
    public DoorScript[]    ObjectToOpen = new DoorScript[0];    //The object that we want to switch when the pressure plate is clicked


    /// <summary>
    /// This plays the sound, opens every listed door, and tints the plate grey to show it is
    /// pressed.
    /// </summary>
    public void Open()
    {
        AudioManager.instance.PlayPressurePlatePressed();
        foreach (DoorScript door in ObjectToOpen)
        {
            door.Open();
        }
        rend.color = new Color(0.7f, 0.7f, 0.7f, 1.0f);
    }


    /// <summary>
    /// Closing plays the same sound as pressing.
    /// </summary>
    public void Close()
    {
        AudioManager.instance.PlayPressurePlatePressed();
        foreach (DoorScript door in ObjectToOpen)
        {
            door.Close();
        }
        // Vector4.one converts to opaque white, which removes the pressed tint.
        rend.color = Vector4.one;
    }


    // Use this for initialization
    void Awake ()
    {
        //store the sprite renderer
        rend = GetComponent<SpriteRenderer>();
    }
}
