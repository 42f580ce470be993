using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

[RequireComponent(typeof(Collider2D))]
/// <summary>
/// <para>Script behavior that is attached to the player.</para>
/// <para>Deals with player input and player -> object interaction</para>
/// </summary>

public class PlayerMove : BaseTimeScript
{
    /// <summary>
    /// <para>Struct that stores possible direction and it's associated boolean.</para>
    /// </summary>
    public struct intention
    {
        /// <summary>
        /// The array index of each entry must equal its MoveDirection value, since Update writes
        /// move[(int)direction].
        /// </summary>
        public readonly MoveDirection d;
        public bool t;
        public intention (MoveDirection m, bool b)
        {
            d = m;
            t = b;
        }
    }
    /// <summary>
    /// Order is also priority: CheckPlayerMovement acts only on the first direction set, in the
    /// order top, right, bottom, left.
    /// </summary>
    public intention[] move = new intention[] 
    { 
        new intention(MoveDirection.TOP, false),
        new intention(MoveDirection.RGT, false),
        new intention(MoveDirection.BOT, false),
        new intention(MoveDirection.LFT, false)
    };

    /// <summary>
    /// <para>GameObject image of the top arrow sign in UI.</para>
    /// </summary>
    Image UI_TopArrowImg;
    /// <summary>
    /// <para>GameObject image of the right arrow sign in UI.</para>
    /// </summary>
    Image UI_RgtArrowImg;
    /// <summary>
    /// <para>GameObject image of the bottom arrow sign in UI.</para>
    /// </summary>
    Image UI_BotArrowImg;
    /// <summary>
    /// <para>GameObject image of the left arrow sign in UI.</para>
    /// </summary>
    Image UI_LftArrowImg;
    /// <summary>
    /// <para>Animator component attached to the player.</para>
    /// </summary>
    Animator anim;
    /// <summary>
    /// <para>Sprite Renderer component attached to the player.</para>
    /// </summary>
    SpriteRenderer rend;

    /// <summary>
    /// <para>Plays the movement animation for the given direction before moving.</para>
    /// </summary>
    protected override void MoveToDirection(MoveDirection d)
    {
        switch (d)
        {
            case MoveDirection.BOT:
                anim.SetTrigger("MoveDown");
                break;
            case MoveDirection.LFT:
                anim.SetTrigger("MoveLeftRight");
                rend.flipX = true;
                break;
            case MoveDirection.RGT:
                anim.SetTrigger("MoveLeftRight");
                rend.flipX = false;
                break;
            case MoveDirection.TOP:
                anim.SetTrigger("MoveUp");
                break;
        }

        base.MoveToDirection(d);
    }

    //Behaviour for moving, this object is a player so it always returns true.
    public override bool CheckMove(MoveDirection d, ref List<BaseMoveScript> p)
    {
        return true;
    }

    //initialize the components
    private void Awake()
    {
        UI_TopArrowImg = GameObject.Find("UI_TopArrow").GetComponent<Image>();
        UI_RgtArrowImg = GameObject.Find("UI_RgtArrow").GetComponent<Image>();
        UI_BotArrowImg = GameObject.Find("UI_BotArrow").GetComponent<Image>();
        UI_LftArrowImg = GameObject.Find("UI_LftArrow").GetComponent<Image>();
        anim = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
    }

    private float analytics_timeTaken = 0f;
    private int analytics_movesTaken = 0;

    protected override void Update()
    {
        // No input is taken during a fade or while paused, and the level timer does not run.
        if (LevelLoader.instance.fading) return;
        if (Time.deltaTime == 0f) return;


        analytics_timeTaken += Time.deltaTime;


        //if the object is not moving (no animation going on)
        if (!isMoving)
        {
            //listens to the input values (WASD)
            float moveHorizontal = Input.GetAxis("Horizontal");
            float moveVertical = Input.GetAxis("Vertical");

            float absX = Mathf.Abs(moveHorizontal);
            float absY = Mathf.Abs(moveVertical);

            //checks if they pressed TOP key
            move[(int)MoveDirection.TOP].t = absY > absX && moveVertical > 0 ? true : false;
            //checks if they pressed RGT key
            move[(int)MoveDirection.RGT].t = absX > absY && moveHorizontal > 0 ? true : false;
            //checks if they pressed BOT key
            move[(int)MoveDirection.BOT].t = absY > absX && moveVertical < 0 ? true : false;
            //checks if they pressed LFT key
            move[(int)MoveDirection.LFT].t = absX > absY && moveHorizontal < 0 ? true : false;

            //Check player's movement based on the input; time runs forward when the chosen move is up or right.
            CheckPlayerMovement(move[(int)MoveDirection.TOP].t || move[(int)MoveDirection.RGT].t ? TimeMechanic.FWD : TimeMechanic.BWD);
        }

        //Run from grandparent scrip (base move)
        base.Update();
    }

    /// <summary>
    /// <para>Checks if the player is heading to the object that contains functionality.</para>
    /// </summary>
    /// <param name="t">Parameter: time type forward or backward.</param>
    public void CheckPlayerMovement(TimeMechanic t)
    {
        //check each movement direction
        foreach (intention dir in move)
        {
            //if the encapsulated boolean is true then the player wants to move in this direction, proceed with checking
            if (dir.t)
            {
                //initialized variables
                bool successfulMove = true;
                // subColliders is indexed by MoveDirection, so its order must follow the enum the
                // same way move does.
                ChildCollider col = subColliders[(int)dir.d];
                List<BaseMoveScript> tmpCrateList = new List<BaseMoveScript>();

                //if there is object in the colliding space, check for interactions
                if (col.IsColliding())
                {
                    //check for world boundaries and crate directly and then check for buttons
                    if (CheckForInpassable(ref col) || CheckForCrate(dir.d, t, ref col, ref tmpCrateList))
                    {
                        successfulMove = false;
                    }
                    else
                    {
                        CheckForMISC(ref col);
                    }
                }

                //if the player can move, move the player to the direction
                if (successfulMove)
                {
                    //play the pfx
                    PfxManager.Pfx pfxToPlay = (t == TimeMechanic.FWD) ? PfxManager.Pfx.TIMEMOVE : PfxManager.Pfx.BACKFIXMOVE;
                    PfxManager.instance.PlayPfx(pfxToPlay, transform.position, false, 1.0f, transform);

                    //store all affected crates
                    tmpCrateList.Add(this);

                    //then move the player object in time
                    TimeNew(dir.d);

                    //run show movement for the UI
                    StartCoroutine(ShowMovement(dir.d));

                    //move all other objects through time
                    gameLogic.MoveTime(ref tmpCrateList, t);

                    analytics_movesTaken++;
                }
                //only the first wanted direction is handled
                break;
            }
        }
    }

    //checks if there is anything that player cannot pass through
    bool CheckForInpassable(ref ChildCollider collider)
    {
        if (collider.CheckColObject("Wall") || collider.CheckColObject("Hole"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// <para>Checks for player's interaction with the crate.</para>
    /// </summary>
    /// <param name="d">Parameter: direction in which the player is moving.</param>
    /// <param name="t">Parameter: time type of the game mechanic.</param>
    /// <param name="collider">Parameter: sub collider that the player is trying to step into.</param>
    /// <param name="affectedObj">Parameter: list of objects that will be moved due to this interaction.</param>
    /// <returns>If object can move return false, return true otherwise.</returns>
    bool CheckForCrate(MoveDirection d, TimeMechanic t, ref ChildCollider collider, ref List<BaseMoveScript> affectedObj)
    {
        if (collider.CheckColObject("Crate"))
        {
            CrateMove cm = collider.GetColObject("Crate").GetComponent<CrateMove>();
            if (cm.CheckMove(d, ref affectedObj))
            {
                // The crate gets its move before the player does, and CheckMove may have added
                // pushed objects to affectedObj.
                cm.TimeNew(d);
            }
            else
            {
                return true;
            }
        }
        else if (collider.CheckColObject("HoleCrate"))
        {
            CrateMove cm = collider.GetColObject("HoleCrate").GetComponent<CrateMove>();
            // A crate in a hole can be walked over only when it allows it for the landing tile and
            // time direction.
            if(!cm.CanStepOnCrate(GetEnd(d), t))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// <para>Checks for player's interation with buttons, doors, and end.</para>
    /// </summary>
    /// <param name="collider">Parameter: sub collider that the player is trying to step into.</param>
    void CheckForMISC(ref ChildCollider collider)
    {
        if (collider.CheckColObject("Button"))
        {
            collider.GetColObject("Button").GetComponent<KeyScript>().TakeKey();
            AudioManager.instance.PlayTakeKey();
        }
        else if (collider.CheckColObject("End"))
        {
            //analytics
            Analytics.CustomEvent("LVL_Clear",
                new Dictionary<string, object> { 
                    { "Level", SceneManager.GetActiveScene().name }, 
                    { "Moves", analytics_movesTaken },
                    { "Time", analytics_timeTaken },
                    { "Undo", gameLogic.analytics_undosDone }
                });

            collider.GetColObject("End").GetComponent<EndBoxScript>().GoToNextLevel();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //If the op is triggered on the pressure plate then open the connected door.
        if (collision.gameObject.tag == "PressurePlate")
        {
            collision.gameObject.GetComponent<PressurePlateScript>().Open();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        //If the op is exited from the pressure plate then close the connected door.
        if (collision.gameObject.tag == "PressurePlate")
        {
            collision.gameObject.GetComponent<PressurePlateScript>().Close();
        }
    }

    /// <summary>
    /// <para>Coroutine thay shows the arrow that the player is moving on. The arrow will last for half of the total movespeed.</para>
    /// </summary>
    /// <param name="dir">Parameter: direction the player is moving.</param>
    /// <returns>WaitForSeconds object referencing half of movespeed.</returns>
    IEnumerator ShowMovement(MoveDirection dir)
    {
        Image arrowImg = null;
        Color newColor = Vector4.zero;

        //find the appropriate function called based on the chosen direction
        switch (dir)
        {
            case MoveDirection.BOT:
                arrowImg = UI_BotArrowImg;
                //255f makes it pure red (alpha is ignored)
                newColor = new Vector4(255f, 0f, 0f, 0f);
                break;
            case MoveDirection.LFT:
                arrowImg = UI_LftArrowImg;
                //255f makes it pure red (alpha is ignored)
                newColor = new Vector4(255f, 0f, 0f, 0f);
                break;
            case MoveDirection.RGT:
                arrowImg = UI_RgtArrowImg;
                //255f makes it pure green (alpha is ignored)
                newColor = new Vector4(0f, 255f, 0f, 0f);
                break;
            case MoveDirection.TOP:
                arrowImg = UI_TopArrowImg;
                //255f makes it pure green (alpha is ignored)
                newColor = new Vector4(0f, 255f, 0f, 0f);
                break;
        }

        if (!arrowImg)
        {
            yield break;
        }

        //store the current color of the image container
        Color oldColor = arrowImg.color;
        //make sure the alpha is consistant
        newColor.a = oldColor.a;
        //change the color of the image
        arrowImg.color = newColor;
        //hold the color the duration of half the move
        yield return new WaitForSeconds(gameLogic.playerMoveSpeed / 2);
        //reset the color
        arrowImg.color = oldColor;
    }
}
