using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
/// <summary>
/// <para>Script attached to the button in the game: this script opens the door and is destoryed after the time in which the player steps on it.</para>
/// </summary>

public class KeyScript : MonoBehaviour
{
    [Tooltip("The door object that this key is supposed to open.")]
    public DoorScript ObjectToOpen;

    /// <summary>
    /// <para>The time in which the door is opened.</para>
    /// </summary>
    int timeDoorIsOpen;
    /// <summary>
    /// <para>Sprite Renderer component attached to the button in the hierarchy.</para>
    /// </summary>
    SpriteRenderer sprite;
    /// <summary>
    /// <para>Game logic reference.</para>
    /// </summary>
    GameLogic gm;

    /// <summary>
    /// <para>Opens the door connected to this button and remove this button.</para>
    /// </summary>
    public void TakeKey()
    {
        ObjectToOpen.Open();
        // The current time is stored so LateUpdate can tell when time has been rewound to or past
        // this moment.
        timeDoorIsOpen = gm.GetCurrTime();
        sprite.enabled = false;
        gameObject.tag = "Untagged";
    }

    private void Awake()
    {
        //initialize components and variables
        gm = GameObject.Find("GameLogic").GetComponent<GameLogic>();
        sprite = GetComponent<SpriteRenderer>();
        timeDoorIsOpen = 0;
    }

    private void LateUpdate()
    {
        //reset the button in the game according to time.
        if (timeDoorIsOpen != 0 && gm.GetCurrTime() <= timeDoorIsOpen)
        {
            ResetKey();
        }
    }

    /// <summary>
    /// <para>Reset the button if the player has stepped on it and reverted time back.</para>
    /// </summary>
    private void ResetKey()
    {
        ObjectToOpen.Close();
        timeDoorIsOpen = 0;
        sprite.enabled = true;
        gameObject.tag = "Button";
    }
}
