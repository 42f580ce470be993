/*
 * Switches a door between a visible wall and a passable gap. Close tags it "Wall" and shows the
 * sprite; Open clears the tag and hides it. If the door is closed while the player stands inside
 * it, Update forces it passable without clearing isClosed, so it shuts again once the player walks
 * out.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class DoorScript : MonoBehaviour
{
    private bool isClosed;
    private bool isBlocked;
    [Tooltip("Tutorial text whose trigger is dependant on the state of door")]
    public TriggerText triggerText;
    private SpriteRenderer sprite;

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// isBlocked is only true while the player was the last object to enter. Any other object
    /// entering, or the player leaving, clears it.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            isBlocked = true;
        }
        else
        {
            isBlocked = false;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Example: the door closes with the player inside, so isBlocked is true and Update calls
        // ForceOpen, which clears isBlocked. When the player then leaves, isClosed is still true
        // and isBlocked is false, so Close runs.
        if (collision.gameObject.tag == "Player" && isClosed && !isBlocked)
        {
            Close();
        }
        // Runs after the close check, so it cannot affect that test.
        if (collision.gameObject.tag == "Player")
        {
            isBlocked = false;
        }
    }

    void Update()
    {
        if(isClosed && isBlocked)
        {
            ForceOpen();
        }
    }

    void ForceOpen()
    {
        isBlocked = false;
        // Unlike Open, this leaves isClosed true, which is what lets the player's exit close the
        // door again.
        gameObject.tag = "Untagged";
        sprite.enabled = false;
        AudioManager.instance.PlayDoorOpen();
        PfxManager.instance.PlayPfx(5, transform.position, false);
        if(triggerText)
        {
            triggerText.activateText = false;
        }
    }

    public void Open()
    {
        isClosed = false;
        gameObject.tag = "Untagged";
        sprite.enabled = false;
        AudioManager.instance.PlayDoorOpen();
        PfxManager.instance.PlayPfx(5, transform.position, false);
        if (triggerText)
        {
            triggerText.activateText = false;
        }
    }

    public void Close()
    {
        isClosed = true;
        gameObject.tag = "Wall";
        sprite.enabled = true;
        AudioManager.instance.PlayDoorClose();
    }
}
