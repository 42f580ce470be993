/*
 * Trigger zone that shows a tutorial text, plus an optional pointer, while the Player-tagged
 * object is inside, and hides them when it leaves.
 */
using UnityEngine;

/// <summary>
/// This script is used for triggering a dialogue text
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class TriggerText : MonoBehaviour
{
    [Tooltip("The tutorial text to be displayed")]
    public GameObject textToDisplay;
    [Tooltip("The pointer hand to direct player's attention")]
    public GameObject pointer;
    [Tooltip("Can the help text be shown?")]
    public bool activateText = true;

    void Awake()
    {
        // These are forced in Awake so the collider reports overlaps instead of blocking, and the
        // body does not fall.
        gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
        gameObject.GetComponent<Rigidbody2D>().gravityScale = 0;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player" && activateText)
        {
            textToDisplay.SetActive(true);
            if (pointer)
            {
                pointer.SetActive(true);
            }            
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Hiding ignores activateText, so text that was shown before the flag was cleared still
        // hides on exit.
        if(collision.gameObject.tag == "Player")
        {
            textToDisplay.SetActive(false);
            if(pointer)
            {
                pointer.SetActive(false);
            }            
        }
    }
}
