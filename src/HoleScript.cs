using UnityEngine;

[RequireComponent(typeof(Collider2D))]
/// <summary>
/// <para>Script attached to the object that works as a hole.</para>
/// </summary>

public class HoleScript : MonoBehaviour
{
    /// <summary>
    /// <para>The crate object this hole is containing.</para>
    /// </summary>
    GameObject crate;
    /// <summary>
    /// <para>Sprite Renderer object of the crate this hole is containing.</para>
    /// </summary>
    SpriteRenderer crateRend;
    /// <summary>
    /// <para>Game logic reference.</para>
    /// </summary>
    GameLogic gameLogic;

    private void Awake()
    {
        gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
    }

    /// <summary>
    /// <para>Checks if object is moving into the hole.</para>
    /// </summary>
    /// <param name="collision">Parameter: Collision type with trigger to receive 2D colliders.</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //If the object moving into the hole is a crate and the hole is currently empty.
        if (collision.gameObject.tag == "Crate" && crate == null)
        {
            AudioManager.instance.PlayPushBoxInHole();

            //set the targeted object a the crate this hole is going to be containing
            crate = collision.gameObject;

            //The object that will be filling the hole is the crate
            crateRend = crate.GetComponent<SpriteRenderer>();

            //Add crate to the list of objects in game that are currently occupying a hole
            gameLogic.AddToHole(crate.GetComponent<BaseMoveScript>());

            //change the crate tag to displace the usual functionality
            collision.gameObject.tag = "HoleCrate";

            //change the hole tag to make sure time mechanic is stopped during the duration of the crate encasing object
            gameObject.tag = "FilledHole";

            //changed the appearance of the crate to indicate the users that the crate is not going to react to the time mechanic
            crate.transform.localScale = Vector3.one * 0.85f;
            crateRend.color = new Color(0.7f, 0.7f, 0.7f, 1f);
            crateRend.sortingOrder = -1;
        }
    }

    /// <summary>
    /// <para>Checks if object is moving out of the hole</para>
    /// </summary>
    /// <param name="collision">Parameter: Collision type with trigger to receive 2D colliders.</param>
    private void OnTriggerExit2D(Collider2D collision)
    {
        //check if the object moving out of the hole is the crate this hole is currently containing
        if(crate == collision.gameObject)
        {
            //remove the crate from the list of objects that are currently filling a hole
            gameLogic.RemoveFromHole(crate.GetComponent<BaseMoveScript>());

            //change the crate appearance back to normal
            crate.transform.localScale = Vector3.one;
            crateRend.color = new Color(1f, 1f, 1f, 1f);
            crateRend.sortingOrder = 0;

            //change all related tags back to their original state
            crate = null;
            crateRend = null;
            collision.gameObject.tag = "Crate";
            gameObject.tag = "Hole";
        }
    }
}
