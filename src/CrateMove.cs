/*
 * Implements a pushable crate on the undo timeline. CheckMove tests the side facing the push:
 * walls and buttons block, while another crate is asked recursively and is moved once it agrees.
 * Entering a pressure plate opens it and leaving closes it. Two child arrows, red for the undo
 * direction and green for the redo direction, are refreshed after every timeline change.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrateMove : BaseTimeScript
{
    [Tooltip("Reference to the arrow prefab")]
    public GameObject arrow;
    private GameObject backArrow, frontArrow;
    private SpriteRenderer baRend, faRend;

    void Awake()
    {
        // Both arrows are children of the crate, so their local offsets follow it; both start
        // hidden.
        backArrow = Instantiate(arrow, transform);
        frontArrow = Instantiate(arrow, transform);

        baRend = backArrow.GetComponent<SpriteRenderer>();
        faRend = frontArrow.GetComponent<SpriteRenderer>();
        baRend.color = Color.red;
        faRend.color = Color.green;
        baRend.enabled = false;
        faRend.enabled = false;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "PressurePlate")
        {
            // Entering a plate opens it and leaving closes it, so undoing a crate off a plate
            // releases the plate.
            collision.gameObject.GetComponent<PressurePlateScript>().Open();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "PressurePlate")
        {
            collision.gameObject.GetComponent<PressurePlateScript>().Close();
        }
    }

    public override bool CheckMove(MoveDirection d, ref List<BaseMoveScript> p)
    {
        bool canMove = true;
        // subColliders is indexed by the direction value, so the trigger on the pushed side is the
        // one checked.
        ChildCollider guide = subColliders[(int)d];
        if (guide.IsColliding())
        {
            // Walls and buttons stop the push; no other tag blocks.
            if (guide.CheckColObject("Wall") || guide.CheckColObject("Button"))
            {
                canMove = false;
            }
            else if (guide.CheckColObject("Crate"))
            {
                // Recursion runs down the row. If A is pushed right into B and a wall is right of
                // B, B returns false, so A does too and nothing moves. Without the wall, B adds
                // itself to p and starts its own move through TimeNew, then A is added, so p lists
                // the farthest crate first.
                CrateMove next = guide.GetColObject("Crate").GetComponent<CrateMove>();
                if (next.CheckMove(d, ref p))
                {
                    next.TimeNew(d);
                }
                else
                {
                    canMove = false;
                }
            }
        }
        // This crate is only recorded in p; it is not moved here.
        if (canMove) p.Add(this);
        return canMove;
    }

    public bool CanStepOnCrate(Vector3 playerEnd, TimeMechanic t)
    {
        // Returns CheckSamePosition's verdict for the given endpoint and this crate's position.
        return gameLogic.CheckSamePosition(playerEnd, this.transform.position) ? true : false;
    }

    public override void TimeNew(MoveDirection d)
    {
        // Arrows are refreshed after the base call because they read the updated currTime.
        base.TimeNew(d);
        ShowArrow();
    }

    public override void TimeBack()
    {
        base.TimeBack();
        ShowArrow();
    }

    public override void TimeFront()
    {
        base.TimeFront();
        ShowArrow();
    }

    //Time travel preview
    public void ShowArrow()
    {
        // At the start of the timeline there is no undo arrow; the redo arrow shows only if moves
        // are stored.
        if (currTime == 0)
        {
            baRend.enabled = false;
            if (history.Count > 0)
            {
                MoveArrow(true);
            }
            else
            {
                faRend.enabled = false;
            }
        }
        else if (currTime == history.Count)
        {
            // At the end of the timeline only the undo arrow shows.
            faRend.enabled = false;
            MoveArrow(false);
        }
        else
        {
            // In the middle of the timeline both arrows show.
            MoveArrow(true);
            MoveArrow(false);
        }
    }

    private void MoveArrow(bool future)
    {
        MoveDirection currDir;
        if (currTime >= 0)
        {
            if (future)
            {
                faRend.enabled = true;
                // The redo arrow points along the next stored move.
                currDir = history[currTime];
            }
            else
            {
                baRend.enabled = true;
                // The undo arrow points opposite the last applied move, which is the way TimeBack
                // would go.
                currDir = history[currTime - 1];
            }
        }
        else
        {
            return;
        }

        // Each arrow sits one local unit from the crate on its side and is rotated to match: 0
        // degrees for right, 90 for up, 180 for left, -90 for down. For example, a last move of
        // RGT puts the undo arrow at local left with rotation 180.
        switch(currDir)
        {
            case MoveDirection.BOT:
                if (future)
                {
                    frontArrow.transform.localPosition = Vector2.down;
                    frontArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -90);
                }
                else
                {
                    backArrow.transform.localPosition = Vector2.up;
                    backArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 90);
                }
                break;
            case MoveDirection.LFT:
                if (future)
                {
                    frontArrow.transform.localPosition = Vector2.left;
                    frontArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 180);
                }
                else
                {
                    backArrow.transform.localPosition = Vector2.right;
                    backArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0);
                }
                break;
            case MoveDirection.RGT:
                if (future)
                {
                    frontArrow.transform.localPosition = Vector2.right;
                    frontArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0);
                }
                else
                {
                    backArrow.transform.localPosition = Vector2.left;
                    backArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 180);
                }
                break;
            case MoveDirection.TOP:
                if (future)
                {
                    frontArrow.transform.localPosition = Vector2.up;
                    frontArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 90);
                }
                else
                {
                    backArrow.transform.localPosition = Vector2.down;
                    backArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -90);
                }
                break;
        }
    }
}
