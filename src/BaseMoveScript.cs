/*
 * Moves the player and crates on a grid: a move sets a target one tile away, and Update eases the
 * object toward it each frame, with a sound chosen by owner. Start reads tile size and speed from
 * the GameLogic object and finds four child trigger colliders, one per side, which subclasses use
 * to test their neighbours.
 */
using UnityEngine;

public class BaseMoveScript : MonoBehaviour
{
    private float tileDist;
    private float moveSpeed;
    protected bool isMoving;
    private Vector3 end;
    protected GameLogic gameLogic; //reference to gameLogic

    public Owner thisOwner; //is this a player or a crate?
    /// <summary>
    /// The index order must match the integer values of MoveDirection, because CrateMove reads
    /// subColliders[(int)d].
    /// </summary>
    protected ChildCollider[] subColliders = new ChildCollider[4]; //Top, right, bot, left

    // Start is called before the first frame update
    public virtual void Start()
    {
        gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
        tileDist = gameLogic.tileDist;
        if (thisOwner == Owner.CRATE) moveSpeed = gameLogic.crateMoveSpeed;
        else if (thisOwner == Owner.PLAYER) moveSpeed = gameLogic.playerMoveSpeed;

        subColliders[0] = transform.Find("TOP").GetComponent<ChildCollider>();
        subColliders[1] = transform.Find("RGT").GetComponent<ChildCollider>();
        subColliders[2] = transform.Find("BOT").GetComponent<ChildCollider>();
        subColliders[3] = transform.Find("LFT").GetComponent<ChildCollider>();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if(isMoving)
        {
            // moveSpeed is the lerp fraction, so each frame covers that share of the remaining gap
            // (at 0.5 the gap halves every frame); Vector3 == treats nearly equal vectors as
            // equal, which is what lets the move end.
            transform.position = Vector3.Lerp(transform.position, end, moveSpeed);
            if(transform.position == end)
            {
                isMoving = false;
            }
        }
    }

    protected Vector3 GetEnd(MoveDirection d)
    {
        // Built from the current position, not from end, so a call made mid-move offsets the
        // partly moved position. Example: at (2,3) with tileDist 1, RGT gives (3,3) and BOT gives
        // (2,2).
        Vector3 newEnd = transform.position;
        switch (d)
        {
            case MoveDirection.TOP:
                newEnd.y += tileDist;
                break;
            case MoveDirection.RGT:
                newEnd.x += tileDist;
                break;
            case MoveDirection.BOT:
                newEnd.y -= tileDist;
                break;
            case MoveDirection.LFT:
                newEnd.x -= tileDist;
                break;
        }
        return newEnd;
    }

    protected virtual void MoveToDirection(MoveDirection d)
    {
        end = GetEnd(d);
        isMoving = true;
        PlaySound();
    }

    public Vector3 GetDestination()
    {
        // Stays at Vector3.zero until the first move.
        return end;
    }

    private void PlaySound()
    {
        if (thisOwner == Owner.CRATE)
        {
            AudioManager.instance.PlayPushBox();
        }
        else if (thisOwner == Owner.PLAYER)
        {
            AudioManager.instance.PlayPlayerMove();
        }
    }

    public bool IsMoving()
    {
        return isMoving;
    }
}
