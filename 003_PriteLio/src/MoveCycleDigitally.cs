using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Control class for a given cycle, either networked, user, or AI-playered
/// </summary>
[AddComponentMenu("TRaceON Cycles/MoveCycleDigitally")]
[RequireComponent(typeof(CycleParameters))]
[RequireComponent(typeof(NetworkView))]
public class MoveCycleDigitally : MonoBehaviour
{
    #region private logging stuff
    // common logging objects
    private static readonly JCsLogger log = new JCsLogger(typeof(MoveCycleDigitally));
    #endregion // logging

    #region unity editor editable vars
    /// <summary>
    /// the reference point object that the walls are drawn from
    /// </summary>
    public Transform referenceObject;
    
    /// <summary>
    /// The prefab for the wall that will be drawn
    /// </summary>
    public Transform wallObject;

    /// <summary>
    /// The prefab for the join protectors that go between wall segments,
    /// to help the wall joints appear to be connected together on the
    /// online levels
    /// </summary>
    public Transform wallJointObject;
    #endregion // editor vars

    #region protected/private members
    private float currentVelocity = 0f;
    private float dirX;
    private float dirZ = 0.5f;
    private bool needsTurnUpdate = false;

    /// <summary>
    /// Whether or not the movement script has been initiated or not. 
    /// </summary>
    public bool needsInitialization = true;

    /// <summary>
    /// Value that defines the velocity for non-bullet-time
    /// </summary>
    public float standardGameVelocity = 40.0f;

    private CycleParameters cycleParameters;

    /// <summary>
    /// The sound that is played for the cycle's engine
    /// </summary>
    private AudioSource engineSound;

    private CycleAI myCycleAI = null;

    /// <summary>
    /// The current wall object. Each time the cycle completes a 90-degree turn, the
    /// wall system "starts over" by spawning a new wall object.
    /// </summary>
    private Transform currentWallObject = null;

    /// <summary>
    /// Like the wall object, the "wall joint" object is intended to help protect
    /// against the appearance that wall components are being separated over the network
    /// </summary>
    private Transform currentWallJointObject = null;

    /// <summary>
    /// Reference to the WallTimer script attached to the wall object
    /// </summary>
    private WallTimer currentWallTimer = null;

    /// <summary>
    /// Reference to the WallTimer script attached to the wall joint object
    /// </summary>
    private WallTimer currentWallJointTimer = null;

    /// <summary>
    /// Convenience transform for the transform of this game object.
    /// </summary>
    private Transform myTransform;

    private List<WallTimer> myWalls = new List<WallTimer>(10);

    private List<WallTimer> myWallJoints = new List<WallTimer>(10);

    private Transform wallTransform;

    /// <summary>
    /// Convenience transform reference so that we don't have to keep grabbing the
    /// transform for the referenceObject
    /// </summary>
    private Transform referenceTransform;

    /// <summary>
    /// The last wall position. Used to help draw the correct length wall segements on
    /// each turn.
    /// </summary>
    private Vector3 lastPosition = Vector3.zero;

    /// <summary>
    /// Absolute distance that the pivot point is away from the reference point; 
    /// we need this since the pivot point moves with turns, and we want to always
    /// move the cycle to this distance
    /// </summary>
    private float pivotReferenceDistance;
    #endregion // protected/private members

    #region methods
    #region unity digest methods
    #region awake
    /// <summary>
    /// Do some important initial stuff
    /// </summary>
    void Awake()
    {
        // first taking care of some resources
        engineSound = (AudioSource)GetComponent(typeof(AudioSource));
        myCycleAI = (CycleAI)GetComponent(typeof(CycleAI));
        cycleParameters = (CycleParameters)GetComponent(typeof(CycleParameters));

        // and the transforms
        myTransform = this.transform;
        referenceTransform = referenceObject.transform;

        // calculate the distance between our starting point and our reference point.
        // this will hopefully be a constant in terms of correlation of the two points
        pivotReferenceDistance = Vector3.Distance(Vector3.zero, referenceObject.transform.localPosition);
        log.DebugFormat("Pivot-WallReferenceDistance = {0}",  pivotReferenceDistance);

        // A cycle that starts immediately is enabled here; otherwise it waits for StartEngine.
        if (this.cycleParameters.startImmediately) // if ready to go, USE it
        {
            StartEngine();
        }

        if (!cycleParameters.PlayerData.IsUserControlled)
        {
            // AI and networked cycles get a slightly varied engine pitch so several engines do not
            // sound identical.
            engineSound.pitch = UnityEngine.Random.Range(0.97f, 1.03f);
        }
        this.networkView.group = NetworkManager.Instance.CurrentLevelGroup;
    }
    #endregion // awake

    #region start engine
    /// <summary>
    /// Gives control back to the cycle, doing all the preparatory work along the way
    /// (such as resetting variables and whatnot)
    /// </summary>
    public void StartEngine()
    {
        // Resets alive state and restores the standard speed, so a cycle slowed with the down key
        // or stopped by MakeInactive comes back at standard velocity.
        cycleParameters.PlayerData.IsAlive = true;
        cycleParameters.PlayerData.Stats.PlayTimeAdded = false;
        currentVelocity = standardGameVelocity;
        SoundManager.Instance.Play(engineSound);
        enabled = true;
    }

    /// <summary>
    /// Stops the cycle and disables the player script
    /// </summary>
    public void MakeInactive()
    {
        currentVelocity = 0f;
        SoundManager.Instance.Stop(engineSound);

        // Disabling the component stops Update, so the cycle neither moves nor grows walls.
        enabled = false;

        // Only a standalone server forwards the stop; clients stop locally, and the RPC on the
        // receiving side calls this method again, which does not resend there unless it is also a
        // server.
        if (GameData.Instance.IsStandaloneServer)
        {
            networkView.RPC("RPCMakeInactive", RPCMode.Others);
        }
    }

    [RPC]
    public void RPCMakeInactive()
    {
        this.MakeInactive();
    }
   #endregion // start engine

   #region update
   // ----------------------------------------------------------------------------
   void Update()
   {
       log.DebugFormat("START Updating {0} / {1}", gameObject.name, cycleParameters.PlayerData.PlayerName);
       // A turn is handled this frame only on the first update or when a turn method sets the flag
       // again below; the flag is reset every frame.
       needsTurnUpdate = needsInitialization;

       // Movement scales with frame time, so speed is in units per second along the local forward
       // axis.
       float standardMovement = currentVelocity * Time.deltaTime;
       myTransform.Translate(0f, 0f, standardMovement);
       
       if (cycleParameters.PlayerData.IsUserControlled)
       {
           // check turn keys if the player is a User (non-AI or networked)
           CheckTurnKeys();
       }
       else if (!cycleParameters.PlayerData.IsNetworkControlled) // AI
       {
           HandleAI();
       }

       // update things; apparently do this always, at end
       UpdateWallSize();
       if (needsTurnUpdate)
       {
         HandleTurn();
       }   
       log.DebugFormat("DONE Updating {0} / {1}", gameObject.name, cycleParameters.PlayerData.PlayerName);
   }

   /// <summary>
   /// Cycles without a CycleAI component do nothing here and keep going straight.
   /// </summary>
   private void HandleAI()
   {
       if (null != myCycleAI)
       {
           myCycleAI.HandleAI(this);
       }
   }

   private void CheckTurnKeys()
   {
       // currently using Up and Down as manual acceleration
       if (Input.GetKeyDown("up"))
       {
           // Each press changes speed by 10 and engine pitch by 0.05; nothing here bounds the
           // speed, so it can go to zero or negative.
           currentVelocity = currentVelocity + 10;

           if (engineSound != null)
           {
               engineSound.pitch += 0.05f;
           }

       }
       if (Input.GetKeyDown("down"))
       {
           currentVelocity = currentVelocity - 10;

           if (engineSound != null)
           {
               engineSound.pitch -= 0.05f;
           }
       }
       if (Input.GetKeyDown("t"))
       {
           LevelStatus.Instance.StartBulletTime();
       }
       if (Input.GetKeyDown("r"))
       {
           // The local removal is done first, then mirrored to the other peers.
           RemoveWalls(false, true);
           SendRemoveWallsToNetwork(false, true);
       }
       if (Input.GetKeyDown("m"))
       {
           cycleParameters.levelStatus.cameraMap.gameObject.active =
               !cycleParameters.levelStatus.cameraMap.gameObject.active;
       }

       // Both arrow keys pressed in the same frame cancel each other and no turn is made.
       if (Input.GetKeyDown("left") && Input.GetKeyDown("right"))
       {
       }
       else if (Input.GetKeyDown("left"))
       {
           TurnLeft();
           SendTurnToNetwork();
       }
       else if (Input.GetKeyDown("right"))
       {
           TurnRight();
           SendTurnToNetwork();
       }
   }
    #endregion // update
    #endregion // unity digest methods

    #region cycles, walls, network, and everything

    public void SendRemoveWallsToNetwork(bool tint, bool removeImmediately)
    {
        if (GameData.Instance.IsNetworkActive)
        {
            // Booleans are sent as 0/1 ints and decoded in RPCRemoveWalls by comparing with 1.
            networkView.RPC("RPCRemoveWalls", RPCMode.Others, (tint ? 1 : 0), (removeImmediately ? 1 : 0));
        }
    }

    public void SendTurnToNetwork()
    {
        if (GameData.Instance.IsNetworkActive)
        {
            Vector3 position = transform.position;
            Quaternion rotation = transform.rotation;
            networkView.RPC("RPCHandleNetworkTurn", RPCMode.Others, position, rotation);
        }
    }

    [RPC]
    public void RPCHandleNetworkTurn(Vector3 position, Quaternion rotation)
    {
        // The sender's pose is applied before the wall update so the remote copy closes its
        // segment and turns at the same point as the sender.
        myTransform.position = position;
        myTransform.rotation = rotation;
        
        // Same order as Update: finish the current segment, then start the next.
        UpdateWallSize();
        HandleTurn();
    }

    public void TurnLeft()
    {
        myTransform.Rotate(0, -90, 0);
        needsTurnUpdate = true;
    }

    public void TurnRight()
    {
        myTransform.Rotate(0, 90, 0);
        needsTurnUpdate = true;
    }

    private void UpdateWallSize()
    {
        if (null != currentWallObject)
        {
            // updates the model size for the trail, so long as the cycle isn't picking up a new
            // trail
            Vector3 newWallScale = wallTransform.localScale;
            Vector3 wallPosition = wallTransform.position;

            //Scales wall to accurately show the relatively at which the wall is shown to the players
            if (dirZ == 0)
            {
                newWallScale.z = Mathf.Abs(lastPosition.x - referenceTransform.position.x);
            }
            else
            {
                // Length is the distance travelled along the axis of motion since the last turn;
                // e.g. lastPosition.z = 10 and reference z = 30 gives a scale of 20.
                newWallScale.z = Mathf.Abs(lastPosition.z - referenceTransform.position.z);
            }

            //Pins the wall to it's last location, corrolating with when it expands/contracts
            wallPosition.z = lastPosition.z + (newWallScale.z * dirZ);
            wallPosition.x = lastPosition.x + (newWallScale.z * dirX);

            wallTransform.localScale = newWallScale;
            wallTransform.position = wallPosition;
        }
    }

    private void HandleTurn()
    {
       // the reference point / wall sound effect
       AudioSource pitchAdjust = (AudioSource)referenceObject.GetComponent(typeof(AudioSource));
       pitchAdjust.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
       SoundManager.Instance.Play(pitchAdjust);

       CreateNewWallObject();
       wallTransform = currentWallObject.transform;
       lastPosition = myTransform.position;
       // The wall's growth axis and sign are picked from the heading rounded to a whole degree, so
       // a heading off the four right angles leaves dirX and dirZ at their previous values. The
       // 0.5 factor places the wall centre half its length from lastPosition.
       if (Mathf.Round(myTransform.eulerAngles.y) == 0.0f) // moving UP
       {
           dirZ = 0.5f;
           dirX = 0;
       }
       else if (Mathf.Round(myTransform.eulerAngles.y) == 90.0f) // moving RIGHT
       {
           dirZ = 0;
           dirX = 0.5f;
       }
       else if (Mathf.Round(myTransform.eulerAngles.y) == 180.0f) // moving DOWN
       {
           dirZ = -0.5f;
           dirX = 0;
       }
       else if (Mathf.Round(myTransform.eulerAngles.y) == 270) // moving LEFT
       {
            dirZ = 0;
            dirX = -0.5f;
       }
       // After the rotation the cycle is pushed forward by the pivot-to-reference distance along
       // its new heading, keeping the reference point at the same offset ahead.
       myTransform.Translate(0f, 0f, pivotReferenceDistance);

       needsInitialization = false;
    }

    private void CreateNewWallObject()
    {
       // The segment being replaced starts to expire only once a newer one exists; the first
       // segment has no timer to start yet.
       if (null != currentWallTimer)
       {
           // if there's a current (previous, by now) wall object, we'll start its
           // expiration timer and let it live its merry way
           currentWallTimer.StartTimer();
           if (null != currentWallJointTimer)
           {
               currentWallJointTimer.StartTimer();
           }
       }

       // create a new wall object
       currentWallObject = (Transform)Instantiate(wallObject, referenceTransform.position, referenceTransform.rotation);
       currentWallObject.renderer.material.color = cycleParameters.PlayerData.WallColor;
       currentWallTimer = (WallTimer)currentWallObject.GetComponent(typeof(WallTimer));
       // The owner link lets the wall reach back to this cycle, for example through
       // RemoveWallObject.
       currentWallTimer.owner = this;
       currentWallTimer.ownerPlayer = cycleParameters.PlayerData;

       // at this point in time, let's throw it back as a new wall
       myWalls.Add(currentWallTimer);

       // and its joint object
       currentWallJointObject = (Transform)Instantiate(wallJointObject, myTransform.position, myTransform.rotation);
       currentWallJointObject.renderer.material.color = cycleParameters.PlayerData.WallColor;
       currentWallJointTimer = (WallTimer)currentWallJointObject.GetComponent(typeof(WallTimer));

       // A joint prefab without a WallTimer is still created, but it is neither tracked nor
       // removed by RemoveWalls.
       if (null == currentWallJointTimer)
       {
           log.WarnFormat("{0} has no WallTimer attached to it!", currentWallJointObject.gameObject.name);
       }
       else
       {
           currentWallJointTimer.owner = this;
           myWallJoints.Add(currentWallJointTimer);
       }
    }

    [RPC]
    public void RPCRemoveWalls(int tint, int removeImmediately)
    {
        RemoveWalls(tint == 1, removeImmediately == 1);
    }

    /// <summary>
    /// Code to remove walls in a number of ways.
    /// </summary>
    public void RemoveWalls(bool tint, bool removeImmediately)
    {
        // map all
        foreach (WallTimer wallObject in myWalls)
        {
            if (null != wallObject)
            {
                if (tint)
                {
                    // Tinting overrides the player colour with opaque white before removal.
                    wallObject.transform.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }

                if (removeImmediately)
                {
                    wallObject.RemoveImmediately();
                }
                else
                {
                    wallObject.StartTimerAfterExplosion();
                }
            }
        }

        // and the wall joints
        foreach(WallTimer wallJointObject in myWallJoints)
        {
            if (null != wallJointObject)
            {
                if (tint)
                {
                    wallJointObject.transform.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }

                if (removeImmediately)
                {
                    wallJointObject.RemoveImmediately();
                }
                else
                {
                    wallJointObject.StartTimerAfterExplosion();
                }
            }
        }
    }

    /// <summary>
    /// Removes the timer from whichever list holds it; removing from a list that does not contain
    /// it leaves that list unchanged.
    /// </summary>
    public void RemoveWallObject(WallTimer wallObject)
    {
        myWalls.Remove(wallObject);
        myWallJoints.Remove(wallObject);
    }
   #endregion // cycles, walls, network, and everything
    #endregion // methods
}
