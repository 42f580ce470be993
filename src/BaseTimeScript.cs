/*
 * Adds an undo and redo timeline to grid movement. history holds every move made, and currTime
 * splits it into applied moves before the index and redoable moves after it. A new move cuts off
 * the redo part; going back replays the opposite of the last applied move, and going forward
 * replays the next stored one. The Check methods preview those positions without changing any
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseTimeScript : BaseMoveScript
{

    //to save previous movement
    [SerializeField] public List<MoveDirection> history = new List<MoveDirection>();
    public int currTime;

    /// <summary>
    /// Subclasses decide whether a move in direction d is allowed and add any objects that will
    /// move to p.
    /// </summary>
    public abstract bool CheckMove(MoveDirection d, ref List<BaseMoveScript> p);


    //defines what happens when there is a new change in movement
    public virtual void TimeNew(MoveDirection d)
    {
        // Drops the redo tail: with history [TOP,RGT,BOT] and currTime 1, RGT and BOT are removed,
        // then d is appended and currTime becomes 2.
        while (history.Count > currTime)
        {
            history.RemoveAt(currTime);
        }
        history.Add(d);
        currTime++;
        MoveToDirection(d);
    }

    //defines what happens when time goes back
    public virtual void TimeBack()
    {
        if (currTime == 0 || history.Count == 0) return;
        PfxManager.instance.PlayPfx(6, transform.position, false, 1f, transform);
        // The index is decremented before it is read, so history[currTime-1] is the move reversed
        // and currTime ends on that entry.
        switch (history[--currTime])
        {
            case MoveDirection.TOP:
                MoveToDirection(MoveDirection.BOT);
                break;
            case MoveDirection.RGT:
                MoveToDirection(MoveDirection.LFT);
                break;
            case MoveDirection.BOT:
                MoveToDirection(MoveDirection.TOP);
                break;
            case MoveDirection.LFT:
                MoveToDirection(MoveDirection.RGT);
                break;
        }
    }

    //defines what happens when time goes forward
    public virtual void TimeFront()
    {
        if (currTime == history.Count || history.Count == 0) return;
        PfxManager.instance.PlayPfx(6, transform.position, false, 1f, transform);
        MoveToDirection(history[currTime++]);
    }

    //getters
    public Vector3 CheckTimeBack()
    {
        // At the start of the timeline there is nothing to undo, so the current position is
        // returned.
        if (currTime == 0) return transform.position;
        Vector3 td = new Vector3();
        switch (history[currTime - 1])
        {
            case MoveDirection.TOP:
                td = GetEnd(MoveDirection.BOT);
                break;
            case MoveDirection.RGT:
                td = GetEnd(MoveDirection.LFT);
                break;
            case MoveDirection.BOT:
                td = GetEnd(MoveDirection.TOP);
                break;
            case MoveDirection.LFT:
                td = GetEnd(MoveDirection.RGT);
                break;
        }
        return td;
    }

    public Vector3 CheckTimeFront()
    {
        // Past the last stored move there is nothing to redo.
        if(currTime == history.Count|| history.Count == 0) return transform.position;
        return GetEnd(history[currTime]);
    }
}
