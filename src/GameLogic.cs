using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ChangeSceneController))]
/// <summary>
/// <para>Main gameplay script which is used to store all the object data</para>
/// </summary>

public class GameLogic : MonoBehaviour
{
    [System.Serializable]
    /// <summary>
    /// <para>Struct that stores all the checkpoint data in the level. Used for time control</para>
    /// </summary>
    public class CheckPoint
    {
        [Tooltip("List to store object's history at current time.")]
        public List<MoveDirection> savedHistory;
        [Tooltip("Object's position at current time.")]
        public Vector3 savedPos;
        [Tooltip("Object's current time in it's history.")]
        public int savedTime;

        public CheckPoint()
        {
            savedHistory = new List<MoveDirection>();
            savedPos = new Vector3();
            savedTime = 0;
        }

        public CheckPoint(CheckPoint rhs)
        {
            savedHistory = rhs.savedHistory;
            savedPos = rhs.savedPos;
            savedTime = rhs.savedTime;
        }
    }
    [System.Serializable]
    /// <summary>
    /// <para>Class used to store all the checkpoint data in the level in total.</para>
    /// <para>Used for time control</para>
    /// </summary>
    public class CheckPointList
    {
        [Tooltip("List of check points used to store an object's checkpoint data.\nEach element in the list is used to store one object's history.")]
        public List<CheckPoint> savedCheckPointData;

        public CheckPointList()
        {
            savedCheckPointData = new List<CheckPoint>();
        }
    }

    [Header("Data file")]
    [Tooltip("Data to read from to setup the game")]
    public GameSetupData setup;

    //How much does one tile move
    [HideInInspector] public float tileDist;
    //How long does it take for an object to go through 1 tile
    [HideInInspector] public float playerMoveSpeed;
    [HideInInspector] public float crateMoveSpeed;

    private KeyCode undoKey;

    //store all data of all the checkpoints in the level
    List<CheckPoint> checkPointData;
    List<CheckPointList> savedMoves;

    GameObject player;
    BaseMoveScript playerMovement;

    //store all the timeable object in the level
    List<BaseTimeScript> objects;
    //store all the moveable object in the level
    List<BaseMoveScript> objectsMove;
    //store all the object in the hole in the level
    List<BaseMoveScript> inHoleObj;

    List<CrateMove> crateList;
    ChangeSceneController csc;

    [HideInInspector] public int analytics_undosDone;

    private void Awake()
    {
        //initialize variables
        tileDist = setup.tileDist;
        playerMoveSpeed = setup.playerMoveSpeed;
        crateMoveSpeed = setup.crateMoveSpeed;
        undoKey = setup.undoKey;

        checkPointData = new List<CheckPoint>();
        objects = new List<BaseTimeScript>();
        objectsMove = new List<BaseMoveScript>();
        inHoleObj = new List<BaseMoveScript>();
        crateList = new List<CrateMove>();
        savedMoves = new List<CheckPointList>();
        player = GameObject.Find("Player");
        playerMovement = player.GetComponent<BaseMoveScript>();

        //add all time and moveable object in the level to the list
        objects.Add(player.GetComponent<BaseTimeScript>());
        objectsMove.Add(player.GetComponent<BaseMoveScript>());
        // Crates are found by exact GameObject name "Crate"; renamed copies such as "Crate (1)"
        // are not picked up and will not move through time.
        foreach (GameObject oj in GameObject.FindObjectsOfType<GameObject>())
        {
            if(oj.name == "Crate")
            {
                objects.Add(oj.GetComponent<BaseTimeScript>());
                objectsMove.Add(oj.GetComponent<BaseMoveScript>());
            }
        }

        csc = GetComponent<ChangeSceneController>();
    }

    void Start()
    {
        InitializeLists();
        
        // Spawns the effect at the bottom edge of the orthographic view, e.g. size 5 puts it at y
        // = -5.
        Vector3 spawnPos = Vector3.down * Camera.main.orthographicSize;
        PfxManager.instance.PlayPfx(PfxManager.Pfx.TIMESPAWN, spawnPos, true, 1.0f, null);
    }

    /// <summary>
    /// <para>Initialize all checkpoint list.</para>
    /// </summary>
    void InitializeLists()
    {
        savedMoves.Clear();
        checkPointData.Clear();
        int objSize = objects.Count;
        // Index 0 of objects is always the player (added first in Awake), so crates start at index
        // 1 and crateList[i-1] lines up with objects[i].
        for (int i = 1; i < objSize; i++)
        {
            crateList.Add(objects[i].GetComponent<CrateMove>());
        }
        // One checkpoint slot per timeable object, player included; the indices match the objects
        // list so SaveCheckpointPos and LoadCheckpoint can walk both in step.
        checkPointData = new List<CheckPoint>(new CheckPoint[objSize]);
        for (int i = 0; i < checkPointData.Count; i++)
        {
            checkPointData[i] = new CheckPoint();
        }
    }

    public int GetCurrTime()
    {
        // The player's time is the level's clock, since the player is always objects[0].
        return objects[0].currTime;
    }

    /// <summary>
    /// <para>Check if undo key is pressed.</para>
    /// </summary>
    public void Update()
    {
        if (Input.GetKeyDown(undoKey) || Input.GetButtonDown("Undo"))
        {
            // Undo is ignored mid-move and while paused (timeScale 0), so positions are never
            // restored while a movement is still playing out.
            if (!playerMovement.IsMoving() && Time.timeScale != 0)
            {
                LoadCheckpoint();
            }
        }
    }

    /// <summary>
    /// <para>Function used to calculate and move an object and all other object affected by it through time.</para>
    /// </summary>
    /// <param name="used_Obj">Parameter: object that will be pushing other objects.</param>
    /// <param name="t">Parameter: used to determine if time is reversing or proceeding.</param>
    public void MoveTime(ref List<BaseMoveScript> used_Obj, TimeMechanic t)
    {
        //list to store all object that has been checked and time shifted
        List<BaseMoveScript> checkedObj = new List<BaseMoveScript>();
        //list to store the objects that has not been checked
        List<BaseMoveScript> uncheckedObj = new List<BaseMoveScript>(objectsMove);
        //list to store the objects' future position
        List<Vector3> allFuturePos = new List<Vector3>();
        //list to store the objects' current position
        List<Vector3> allCurrPos = new List<Vector3>();

        // Positions must be captured before any object moves this step; history and time are
        // captured after, in SaveCheckpointOther.
        SaveCheckpointPos();
        //used to store objects that are not affected by others and can move freely
        foreach (BaseMoveScript oj in used_Obj)
        {
            checkedObj.Add(oj);
            uncheckedObj.Remove(oj);
            allFuturePos.Add(oj.GetDestination());
            allCurrPos.Add(oj.gameObject.transform.position);
        }
        // Every timeable object is resolved in list order; ExecuteCheck recurses into whatever
        // blocks it, so chains resolve from the far end back.
        foreach (BaseTimeScript oj in objects)
        {
            ExecuteCheck(oj, t, ref checkedObj, ref uncheckedObj, ref allFuturePos, ref allCurrPos);
        }

        //store the crates that are inside the holes
        foreach (BaseTimeScript oj in inHoleObj)
        {
            //Get the occupying position of the crate
            Vector3 currPos = oj.gameObject.transform.position;
            //Calculate the future position this object is going to be based on current TimeMechanic
            Vector3 destPos = t == TimeMechanic.FWD ? oj.CheckTimeFront() : oj.CheckTimeBack();

            //check if the crate's position ,and it's occupying position if is currently moving, is clear
            //then move the crate according to time
            if (CheckPositionClash(currPos, ref allCurrPos) ||
                CheckPositionClash(currPos, ref allFuturePos) ||
                CheckPositionClash(destPos, ref allFuturePos))
            {
                continue;
            }

            if (t == TimeMechanic.FWD)
            {
                oj.TimeFront();
            }
            else
            {
                oj.TimeBack();
            }

            // Reserve this crate's destination so later holed crates cannot take the same tile.
            allFuturePos.Add(destPos);
        }
        SaveCheckpointOther();
    }

    /// <summary>
    /// <para>Helper function to check if the object's future positionclashes with another objects in any way.</para>
    /// <para>If it does, it will appropriately </para>
    /// </summary>
    /// <param name="obj">Parameter: object, the object to check whether it will override any other object's route.</param>
    /// <param name="t">Parameter: TimeMechanic, determine what time are we operating in.</param>
    /// <param name="checkedObj">Parameter: list of objects, objects that has been ran through this function already (connected to the object by ref).</param>
    /// <param name="uncheckedObj">Parameter: list of objects, objects that has not been ran through this function already (connected to the object by ref).</param>
    /// <param name="allFuturePos">Parameter: vector 3 list, future position of all the objects in the level(connected to the object by ref).</param>
    /// <param name="allCurrPos">Parameter: vector 3 list, current position of all the objects in the level (connected to the object by ref).</param>
    void ExecuteCheck(BaseTimeScript obj, TimeMechanic t, ref List<BaseMoveScript> checkedObj, ref List<BaseMoveScript> uncheckedObj, ref List<Vector3> allFuturePos, ref List<Vector3> allCurrPos)
    {
        //if object is already checked or in a hole, then don't check the same object twice
        if (CheckSameObject(obj.gameObject, ref checkedObj) || CheckSameObject(obj.gameObject, ref inHoleObj))
        {
            return;
        }

        //get the next movement of the object
        Vector3 nextPos = t == TimeMechanic.FWD ? obj.CheckTimeFront() : obj.CheckTimeBack();
        //get the current position of the object for clash check
        Vector3 occupyingPos = obj.gameObject.transform.position;
        // Taken out of the unchecked list before recursing, so an object whose next position is this
        // one's tile does not recurse back into it.
        uncheckedObj.Remove(obj);
        //get the object in the unchecked list that the object is going to clash with
        BaseTimeScript clashObj = FindObjInPos(nextPos, ref uncheckedObj);

        //if the object is clashing with another object, check the clashed object first
        if (clashObj != null && !CheckSamePosition(nextPos, occupyingPos))
        {
            ExecuteCheck(clashObj, t, ref checkedObj, ref uncheckedObj, ref allFuturePos, ref allCurrPos);
        }
            
        //store the current position of the object
        allCurrPos.Add(occupyingPos);

        //check if the future position the object is going to clash with the current or next position of other objects
        //then revert the movement if clash
        if (CheckPositionClash(nextPos, ref allFuturePos))
        {
            allFuturePos.Add(occupyingPos);
        }
        else  //else just move normally
        {
            allFuturePos.Add(nextPos);

            if (t == TimeMechanic.FWD)
            {
                obj.TimeFront();
            }
            else
            {
                obj.TimeBack();
            }
        }
        //append this object to the list of checked objects and remove it from the list of unchecked objects
        checkedObj.Add(obj);
        uncheckedObj.Remove(obj);
    }

    BaseTimeScript FindObjInPos(Vector3 Pos, ref List<BaseMoveScript> list)
    {
        foreach (BaseTimeScript oj in list)
        {
            if (CheckSamePosition(Pos, oj.transform.position))
            {
                return oj;
            }
        }
        return null;
    }

    bool CheckSameObject (GameObject obj, ref List<BaseMoveScript> list)
    {
        foreach (BaseMoveScript oj in list)
        {
            if(oj.gameObject == obj)
            {
                return true;
            }
        }
        return false;
    }

    bool CheckPositionClash(Vector3 pos, ref List<BaseMoveScript> list)
    {
        foreach (BaseMoveScript oj in list)
        {
            if (CheckSamePosition(pos, oj.GetDestination()))
            {
                return true;
            }
        }
        return false;
    }

    bool CheckPositionClash(Vector3 pos, ref List<Vector3> list)
    {
        foreach (Vector3 oj in list)
        {
            if (CheckSamePosition(pos, oj))
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckSamePosition(Vector3 p1, Vector3 p2)
    {
        // Positions count as equal within a squared distance of 0.1 (about 0.316 units), which
        // absorbs float drift from tweened movement.
        return (p1 - p2).sqrMagnitude < 0.1f ? true : false;
    }

    /// <summary>
    /// <para>Add objects to the list of object which are in the hole.</para>
    /// </summary>
    /// <param name="obj">Parameter: object to add.</param>
    public void AddToHole(BaseMoveScript obj)
    {
        inHoleObj.Add(obj);
    }

    /// <summary>
    /// <para>Remove this object from the list of object that are in the hole.</para>
    /// </summary>
    /// <param name="obj">Parameter: object to remove.</param>
    public void RemoveFromHole(BaseMoveScript obj)
    {
        inHoleObj.Remove(obj);
    }

    /// <summary>
    /// <para>Saves the current data of all the object's position to the list to create checkpoint in the timeline.</para>
    /// </summary>
    public void SaveCheckpointPos()
    {
        // Fresh CheckPoint objects are needed each step because AddCheckPoint copies only the
        // list, so older snapshots still hold the previous instances.
        for(int i = 0; i < checkPointData.Count; i++)
        {
            checkPointData[i] = new CheckPoint();
        }

        for(int i = 0; i < checkPointData.Count; i++)
        {
            Vector3 tmpPos = objects[i].gameObject.transform.position;
            // Vector3 is a struct, so Set on the element's field changes the stored checkpoint
            // itself.
            checkPointData[i].savedPos.Set(tmpPos.x, tmpPos.y, tmpPos.z);
        }
    }

    //saves the current data of object's history and current time to the list to create checkpoint in the timeline.
    public void SaveCheckpointOther()
    {
        for (int i = 0; i < checkPointData.Count; i++)
        {
            checkPointData[i].savedHistory.AddRange(objects[i].history);
            checkPointData[i].savedTime = objects[i].currTime;
        }

        AddCheckPoint(checkPointData);
    }

    //adds save data to the savedMoves list.
    private void AddCheckPoint(List<CheckPoint> tmpCheckPointData)
    {
        CheckPointList currTmpCheckPointList = new CheckPointList();
        // A new list is made but the CheckPoint elements inside are shared with checkPointData,
        // which is why they are replaced at the start of every save.
        currTmpCheckPointList.savedCheckPointData = new List<CheckPoint>(tmpCheckPointData);
        savedMoves.Add(currTmpCheckPointList);
    }

    /// <summary>
    /// <para>Read data from the last check point to revert all the object to their last position.</para>
    /// </summary>
    public void LoadCheckpoint()
    {
        int countIndex = savedMoves.Count;
        // The earliest snapshot is kept as the base state; with one or none left, undo restarts
        // the level instead.
        if (countIndex > 1)
        {
            analytics_undosDone++;
            AudioManager.instance.PlayTimeRewind();

            for (int i = 0; i < checkPointData.Count; i++)
            {
                // History and time come from the previous snapshot, while position comes from the
                // latest one, because each snapshot records positions from before its own move.
                checkPointData[i].savedHistory = savedMoves[countIndex - 2].savedCheckPointData[i].savedHistory;
                checkPointData[i].savedTime = savedMoves[countIndex - 2].savedCheckPointData[i].savedTime;
                checkPointData[i].savedPos = savedMoves[countIndex - 1].savedCheckPointData[i].savedPos;
            }

            savedMoves.RemoveAt(countIndex - 1);

            for (int i = 0; i < objects.Count; i++)
            {
                // Copied into a new list so later moves do not append into the saved checkpoint
                // history.
                objects[i].history = new List<MoveDirection>(checkPointData[i].savedHistory.ToArray());
                objects[i].transform.position = checkPointData[i].savedPos;
                objects[i].currTime = checkPointData[i].savedTime;

                if (i > 0)
                {
                    // crateList is offset by one from objects because it has no player entry.
                    crateList[i-1].ShowArrow();
                }
            }
        }
        else
        {
            csc.RestartLevel();
        }
    }
}
