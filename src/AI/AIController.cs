/*
 * Drives a networked NavMesh character whose decisions come from a Behavior Designer tree. Awake
 * binds the agent, the BlackBoardIndividual and the tree's shared variables, and the state-change
 * handlers then push speed and stance to both the agent and the animator. Potential targets live
 * in _targetPotList. Sight events pick the nearest visible one as _targetAct and publish its
 * transform to the tree's Target variable, while a coroutine started in OnEnable refreshes squared
 * distances and drops dead characters. Tree tasks call the public movement and rotation helpers.
 * Death and round end shut down the tree and agent, and respawn restarts them and re-equips
 * weapons.
 */
using AI;
using BehaviorDesigner.Runtime;
using Events;
using Events.Char;
using Events.Char.AI;
using Events.Game;
using FPS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AI
{
    //data class for targets.
    [Serializable]
   public class TargetData
   {
        /// <summary>
        /// Identity of an entry: the list helpers match entries by this transform, and a destroyed
        /// transform compares equal to null, which lets UpdateTargetList prune it.
        /// </summary>
        public Transform transform;
        public Character _char;
        /// <summary>
        /// Compared against maxMissedCount by IsMaxMissCountReached.
        /// </summary>
        public int missedCount;
        [SerializeField]
        int maxMissedCount;
        /// <summary>
        /// Squared distance to the controller, refreshed by DistanceToTargetCheck; the squared form
        /// avoids a square root.
        /// </summary>
        public float _distanceSqr;
        /// <summary>
        /// ChooseTarget only considers entries with this flag set, and IstargetInSight reads it for
        /// the active target.
        /// </summary>
        public bool isInSight;
        public Vector3 lastOffset;
        public Vector3 visiblePoint;
        public Vector3 lastContactPoint;
        public bool tryLastOffset;
       public TargetData()
       {
            // The parameterless constructor starts with a budget of 3 misses and zeroed vectors.
            maxMissedCount = 3;
            missedCount = 0;
            isInSight = false;
            tryLastOffset = false;
            visiblePoint = Vector3.zero;
            lastContactPoint = Vector3.zero;
            lastOffset = Vector3.zero;
       }
        /// <summary>
        /// Leaves _char null, so neither the dead-character removal in DistanceToTargetCheck nor
        /// the kill check in OnCharKilled can match entries built this way.
        /// </summary>
        public TargetData(int maxMissedCount, Transform transform)
        {
            this.maxMissedCount = maxMissedCount;
            this.transform = transform;
        }
        /// <summary>
        /// Used by TargetListAdd; caches the root's Character so that death checks can read
        /// isAlive.
        /// </summary>
        public TargetData(Transform root, int maxMissedCount)
        {
            transform = root;
            _char = root.GetComponent<Character>();
            this.maxMissedCount = maxMissedCount;
        }
        /// <summary>
        /// Strictly greater: with maxMissedCount 3 this is false at 3 misses and true from the 4th.
        /// </summary>
        public bool IsMaxMissCountReached()
        {
            return missedCount > maxMissedCount;
        }
    }

    /// <summary>
    /// RequireComponent makes Unity add a NavMeshAgent and a BlackBoardIndividual to this
    /// GameObject. The BehaviorTree that Awake fetches is not required this way, yet Awake needs it
    /// on the same GameObject.
    /// </summary>
    [RequireComponent(typeof(NavMeshAgent)), RequireComponent(typeof(BlackBoardIndividual))]
    public class AIController : Character
    {

        //---------------------components
        //----Main
        public NavMeshAgent _agent;

        //----Misc
        protected bool _isRotatingToTarget;
        protected bool _isRotatedOnTarget;


        //----movement
        public NavMeshPath _pathToWalk;

        //----target movement/attack/player
        [SerializeField]
        public TargetData _targetAct;

        /// <summary>
        /// Candidate targets, kept to one entry per transform by TargetListAdd.
        /// </summary>
        public List<TargetData> _targetPotList = new List<TargetData>();

        /// <summary>
        /// Found with GetComponentInChildren, which also searches this GameObject, so the required
        /// component on the root satisfies it.
        /// </summary>
        public BlackBoardIndividual Brain { get; set; }

        /// <summary>
        /// The previous active target, changed only inside SetTarget.
        /// </summary>
        [SerializeField]
        public TargetData _targetLast { get; protected set; }

        //-------------------settings/struct
        [Serializable]
        public class Skills
        {
            /// <summary>
            /// Range clamps aimSkill to 0..1 in the Inspector.
            /// </summary>
            [Range(0, 1)]
            public float aimSkill = 0.65f;


            public float reactionTime = 0.4f;
        }
        [SerializeField]
        public Skills _skills = new Skills();


        [Serializable]
        public class Movement
        {
            /// <summary>
            /// runSpeed also scales the Forward animator parameter in UpdateMoveAnim.
            /// </summary>
            public float runSpeed = 8;
            public float walkNormalSpeed = 5;
            public float walkSlowSpeed = 2;
            public float crouchSpeed = 2;
            public float laySpeed = 1.5f;
            /// <summary>
            /// Degrees per second used by the public RotateToTarget.
            /// </summary>
            public float rotSpeed = 200;

        }

        /// <summary>
        /// Holds the agent speed for each movement state and each stance.
        /// </summary>
        [SerializeField]
        protected Movement movment = new Movement();


        [Serializable]
        public class PerformanceSettings
        {
            public float _minDistancePotTarget = 300;
            public float _potTargetsCheckRate = 1.5f;
            /// <summary>
            /// Seconds that DistanceToTargetCheck waits after each full pass over the list.
            /// </summary>
            public float _distSqrCheckRate = 0.8f;
        }

        [SerializeField]
        protected PerformanceSettings performanceSettings = new PerformanceSettings();

        public BehaviorDesigner.Runtime.BehaviorTree BehaviorTree { get; protected set; }
        /// <summary>
        /// [ SharedVariable]
        /// </summary>
        public class SharedVariables
        {
            //-------------------------------------ai--------------------------------
            public SharedFloat speed;
            public SharedInt stance;
            public SharedTransform target;


            public SharedTransform hearedTransform;
            public SharedVector3 tookHitDir;

            /// <summary>
            /// Reads the tree's variables by name, so these strings must match the variable names
            /// in the tree; each result is cast to the expected shared type.
            /// </summary>
            public void Init(BehaviorDesigner.Runtime.BehaviorTree tree)
            {
                 speed = (SharedFloat)tree.GetVariable("Speed");
                 stance = (SharedInt)tree.GetVariable("Stance");
                target = (SharedTransform)tree.GetVariable("Target");
                 hearedTransform = (SharedTransform)tree.GetVariable("hearedTransform");
                tookHitDir = (SharedVector3)tree.GetVariable("TookHitDir");
            }
        }
       /// <summary>
       /// Bound in Awake; the handlers that write speed or target rely on that.
       /// </summary>
       protected SharedVariables sharedVariables = new SharedVariables();
     
        //-------METHODS-------

        protected override void Awake()
        {
            base.Awake();


            _agent = GetComponent<NavMeshAgent>();
            Brain = GetComponentInChildren<BlackBoardIndividual>();

            // There is no active target until ChooseTarget or SetTarget assigns one.
            _targetAct = null;

            BehaviorTree = GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
            // The tree is registered here with the character's own event manager, and in Start
            // with the GameMaster event manager.
            _eventMgr.InitBehaviorTree(BehaviorTree);
            sharedVariables.Init(BehaviorTree);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each enable starts a fresh distance loop, and OnDisable stops it.
            StartCoroutine(DistanceToTargetCheck());
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Stops every coroutine run by this component, including rotation coroutines started
            // through it.
            StopAllCoroutines();
        }

        protected override void Start()
        {
            base.Start();

            GameMaster.inst.eventManager.InitBehaviorTree(BehaviorTree);
        }

        protected virtual void Update()
        {

        }
        protected virtual void FixedUpdate ()
        {
            // The animator blend is refreshed at the physics rate.
            UpdateMoveAnim();
        }

        protected void UpdateMoveAnim()
        {
            // Speed is divided by run speed: at 8 units/s with runSpeed 8, Forward heads to 1, and
            // at walking speed 5 it heads to 0.625. The change is damped over 0.1 s.
            anim.SetFloat("Forward", _agent.velocity.magnitude / movment.runSpeed, 0.1f, Time.fixedDeltaTime);

        }

        protected override void HandleStateChangeMovement(MovementState newMove)
        {
            base.HandleStateChangeMovement(newMove);
            
            // Run is cleared for every state except Idle and set again only for Runn below; Idle
            // keeps whatever value Run had.
            if (newMove != MovementState.Idle)
            {
                anim.SetBool("Run", false);
            }

                       
            switch (newMove)
            {
                case MovementState.Idle:
                    // Idle stores the walk speed for the next resume and stops the agent.
                    _agent.speed = movment.walkNormalSpeed;
                    MovementStop();
                    break;
                case MovementState.WalkSlow:
                    MovementResume();
                    _agent.speed = movment.walkSlowSpeed;
                    break;
                case MovementState.WalkNormal:
                    MovementResume();
                    _agent.speed = movment.walkNormalSpeed;
                    break;
                case MovementState.Runn:
                    anim.SetBool("Run", true);
                    MovementResume();
                    _agent.speed = movment.runSpeed;
                    break;

            }
            // Publishes the chosen speed to the tree's Speed variable.
            sharedVariables.speed.Value = _agent.speed;
        }

        protected override void HandleStateChangeStance(Stance newStance)
        {
            base.HandleStateChangeStance(newStance);
            // Stand leaves the agent speed as the movement state set it. Crouch and Lay overwrite
            // it, so a later movement change replaces the stance speed again.
            switch (newStance)
            {
                case Stance.Stand:
                    anim.SetInteger("Stance", 0);
                    break;
                case Stance.Crouch:
                    anim.SetInteger("Stance", -1);
                    _agent.speed = movment.crouchSpeed;

                    break;
                case Stance.Lay:
                    anim.SetInteger("Stance", -2);
                    _agent.speed = movment.laySpeed;
                    break;

            }
            sharedVariables.speed.Value = _agent.speed;
        }

        public bool MovementStart(Vector3 targetPos)
        {
            // Returns the result of SetDestination; false means the request was not accepted.
            bool isPathFound = _agent.SetDestination(targetPos);
            return isPathFound;
        }

        public void MovementResume()
        {
            // Resume and Stop are skipped while the agent is disabled, as it is after death or
            // round end.
            if (_agent.enabled)
            {
                _agent.Resume();
            }
        }

        public void MovementStop()
        {
            if (_agent.enabled)
            {
                _agent.Stop();
            }
        }

        /// <summary>
        /// True only when no path is being computed, the remaining distance is within
        /// stoppingDistance or maxDist, and the agent no longer has a path. Example: a
        /// remainingDistance of 0.05 with the default maxDist of 0.1 passes the distance test, but
        /// the method still returns false while hasPath is true.
        /// </summary>
        public bool MovmentCheckTargetReached(float maxDist = 0.1f)
        {
            if (!_agent.pathPending)
            {
                if (_agent.remainingDistance <= _agent.stoppingDistance || _agent.remainingDistance <= maxDist) //done with path
                {
                    if (!_agent.hasPath)
                    {
                        return true;
                        // Good to go
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Meant to be called once per update. It turns around the vertical axis only, by at most
        /// rotSpeed*deltaTime degrees per call (200 * 0.02 = 4 degrees at 50 fps). The callback
        /// runs on every call made while within 0.4 degrees, not just once. A null target does
        /// nothing.
        /// </summary>
        public void RotateToTarget(Transform target, Action onRotatedOnTarget)
        {
            if (target == null)
                return;

            Vector3 tmpTarPos = target.position;
            // Flattening the height keeps the rotation around the vertical axis.
            tmpTarPos.y = transform.position.y;

            Quaternion neededRot = Quaternion.LookRotation(tmpTarPos - transform.position);

            transform.rotation = Quaternion.RotateTowards(transform.rotation, neededRot, movment.rotSpeed * Time.deltaTime);

            if (Quaternion.Angle(transform.rotation, neededRot) < 0.4f)
            {
                onRotatedOnTarget();
            }

        }
        public void RotateSetToTarget(bool set)
        {
            // Only stores the flag.
            _isRotatingToTarget = set;
        }


        /// <summary>
        /// Private twin of the public RotateToTarget that takes a point and an explicit speed; the
        /// coroutines below call it every frame until OnComplete fires.
        /// </summary>
        void RotateToTarget(Vector3 targetPos, float rotSpeedDegree, Action OnComplete)
        {
            // Rotate the transform towards the target at a maximum of rotSpeedDegree
            targetPos.y = transform.position.y;
            Quaternion quarternion = Quaternion.LookRotation(targetPos - transform.position);

            transform.rotation = Quaternion.RotateTowards(transform.rotation, quarternion, rotSpeedDegree * Time.deltaTime);


            // Check if angle delta is below threshold
            if (Quaternion.Angle(transform.rotation, quarternion) < 0.4f)
            {
                OnComplete();
            }
        }

        /// <summary>
        /// Turns by rotSpeedDir degrees per second until the accumulated absolute angle reaches
        /// targetDegrees; a negative speed turns the other way. The last frame can overshoot: at
        /// 100 deg/s with 0.016 s frames, 57 steps give 91.2 degrees against a target of 90.
        /// </summary>
        public IEnumerator RotateDegrees(float targetDegrees, float rotSpeedDir, float waitTimeAfterRot = 0)
        {

            float degrees = 0;
            float degreesCount = 0;

            bool loop = true;
            while (loop)
            {
                degrees = rotSpeedDir * Time.deltaTime;

                transform.Rotate(0, degrees, 0);
                degreesCount += degrees;

                if (Mathf.Abs(degreesCount) >= targetDegrees)
                {
                    loop = false;
                }


                yield return null;
            }
            // Optional pause after the turn before the coroutine ends.
            yield return new WaitForSeconds(waitTimeAfterRot);
        }



        public IEnumerator RotateInLocalDirection(Vector3 localDir, float rotSpeedDegree, float waitTimeAfterRot = 0)
        {
            // The direction becomes a world point once, from the starting orientation, so the
            // point stays fixed while the body turns.
            Vector3 lookTarget = transform.position + transform.TransformDirection(localDir);

            bool loop = true;



            while (loop)
            {
                // The callback ends the loop after the frame in which alignment is reached.
                RotateToTarget(lookTarget, rotSpeedDegree, () =>
                { loop = false; });
                yield return null;
            }
            yield return new WaitForSeconds(waitTimeAfterRot);
        }


        /// <summary>
        /// Same loop as RotateInLocalDirection, with the world point given directly.
        /// </summary>
        public IEnumerator RotateInWorldDirection(Vector3 worldTarget, float rotSpeedDegree, float waitTimeAfterRot = 0)
        {
            Vector3 lookTarget = worldTarget;

            bool loop = true;



            while (loop)
            {
                RotateToTarget(lookTarget, rotSpeedDegree, () =>
                { loop = false; });
                yield return null;
            }
            yield return new WaitForSeconds(waitTimeAfterRot);
        }




        //----actions------------------------------------------------------
        public virtual void ActionAttack()
        {
            
        }
        //-----------------------------------------------event system------------------
        //-----EVENT SYSTEM-----------------

        protected override void AddEventListeners()
        {
            base.AddEventListeners();

            // Changes in sight trigger target selection.
            _eventMgr.AddListener<VisualChangedEvent>(OnVisualChanged);
        }

        protected override void RemoveEventsListeners()
        {
            base.RemoveEventsListeners();
            _eventMgr.RemoveListener<VisualChangedEvent>(OnVisualChanged);

        }

        protected override void OnDeath(DeathEvent e)
        {
            base.OnDeath(e);
            // Only the instance whose photonView is owned locally runs the shutdown.
            if (photonView.isMine)
            {
                RotateSetToTarget(false);
                _targetPotList.Clear();
                SetTarget(null);

                BehaviorTree.DisableBehavior();
                BehaviorTree.enabled = false;
                // Stop runs before the agent is disabled, because MovementStop does nothing on a
                // disabled agent.
                MovementStop();
                _agent.enabled = false;
                CharStateChange(MovementState.Idle, Stance.Stand);
                // The body is parked at the world origin until respawn.
                transform.position = Vector3.zero;
            }

        }
        public override void OnRespwan(RespwanEvent e)
        {
            base.OnRespwan(e);
            if (photonView.isMine)
            {
                // The agent is enabled before MovementResume, which skips disabled agents.
                BehaviorTree.enabled = true;
                CharStateChange(MovementState.Idle, Stance.Stand);
                _agent.enabled = true;
                BehaviorTree.Start();
                MovementResume();
                // Equips the chosen loadout, then selects the main weapon, if there is one, over
                // the network.
                equipMgr.EquipEquChoiceToEquSlots();

                Weapon mainWeapon = equipMgr.GetWeaponInSlot(SlotType.Main);
                Weapon seconadryWeapon = equipMgr.GetWeaponInSlot(SlotType.Secondary);

                if (mainWeapon)
                {
                    equipMgr.SetItemNET(mainWeapon.generalData.id, true);
                }

            }
        }


        #region ChangedEvents

        protected virtual void OnVisualChanged(VisualChangedEvent e)
        {
            // Only gaining sight re-runs selection; losing sight leaves _targetAct unchanged.
            if (e.sighted)
            {
                ChooseTarget();
            }

        }
        protected override void OnCapturedArea(CharAreaCapturedEvent e)
        {
            base.OnCapturedArea(e);
            Debug.Log("OnCapturedArea");
        }

        protected override void OnHealthChanged(HealthChangedEvent e)
        {
            base.OnHealthChanged(e);
            // A negative delta is damage; the direction to the shooter is stored as Euler angles
            // in TookHitDir.
            if (e.delta < 0f)
            {
                Quaternion rot = Quaternion.LookRotation(e.DirToShooter);

                sharedVariables.tookHitDir.Value = rot.eulerAngles;
            }
        }

        protected override void OnEnemyKilled(EnemyKilledEvent e)
        {
            base.OnEnemyKilled(e);
        }

        protected override void OnCharKilled(CharKilledEvent e)
        {
            base.OnCharKilled(e);
            // Only the active target is dropped here. Other entries are removed later by
            // DistanceToTargetCheck once their Character is not alive.
            if (_targetAct != null && _targetAct._char && _targetAct._char == e.Char)
            {
                TargetListRemove(_targetAct);
            }
        }
        protected override void OnGameStatusChanged(GameStatusChanged e)
        {
            base.OnGameStatusChanged(e);
            // The same shutdown as OnDeath, without the ownership check and without moving the
            // body.
            if (e._actStatus == GameStatus.RoundFinished)
            {
                RotateSetToTarget(false);
                _targetPotList.Clear();
                SetTarget(null);
                BehaviorTree.DisableBehavior();
                BehaviorTree.enabled = false;
                MovementStop();
                _agent.enabled = false;
                CharStateChange(MovementState.Idle, Stance.Stand);
            }

        }
        #endregion


        //-----------Target list------------

        /// <summary>
        /// Adds transform if its not already in EnemyList
        /// </summary>
        public virtual void TargetListAdd(Transform root)
        {
            // Duplicates are ignored, and new entries allow 4 misses. Destroyed transforms are
            // pruned afterwards in either case.
            if (!IsTargetInList(root))
            {
                _targetPotList.Add(new TargetData(root, 4));
            }
            UpdateTargetList();
        }

        public virtual void TargetListRemove(Transform root)
        {
            if (IsTargetInList(root))
            { 
                // Resolves the transform to its entry and hands it to the TargetData overload.
                TargetListRemove(GetTargetData(root));
            }

        }
        public virtual void TargetListRemove(TargetData t)
        {
            if (_targetPotList.Contains(t))
            {
                // Dropping the active target clears the tree variable too.
                if (t == _targetAct)
                {
                    SetTarget(null);
                }
                _targetPotList.Remove(t);
            }

            // Pruning runs even when t was not in the list.
            UpdateTargetList();
        }
        //----Helpers
        void UpdateTargetList()
        {
            // Walks backwards so that RemoveAt does not shift entries not yet visited.
            for (int i = _targetPotList.Count - 1; i >= 0; i--)
            {
                if (_targetPotList[i].transform == null)
                {
                   _targetPotList.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Linear search by transform.
        /// </summary>
        bool IsTargetInList(Transform targetTR)
        {
            foreach (var targData in _targetPotList)
            {
                if (targData.transform == targetTR)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the first entry matching the transform, or null.
        /// </summary>
        TargetData GetTargetData(Transform targetTR)
        {
            foreach (var targData in _targetPotList)
            {
                if (targData.transform == targetTR)
                {
                    return targData;
                }
            }
            return null;
        }
        //-----------Target List----------------


        protected virtual void ChooseTarget()
        {
            List<Transform> targetsInSight = new List<Transform>();

            // Only entries flagged in sight are candidates; if there are none, the current target
            // stays.
            foreach (var targData in _targetPotList)
            {
                if (targData.isInSight)
                {
                    targetsInSight.Add(targData.transform);
                }
                
            }

            if (targetsInSight.Count <= 0)
            {
                return;
            }

            // Helper.FindNearestTransform picks among the visible transforms, measured from this
            // body.
            Transform nearestTarget = Helper.FindNearestTransform(targetsInSight, transform);

            if (nearestTarget != null)
            {
                SetTarget(GetTargetData(nearestTarget));
            }
            else
            {

                Debug.LogError("TRY TO GET TARGET NOT IN LIST");
            }
        }
        /// <summary>
        /// Keeps _targetLast as the previously active entry and publishes the new transform to the
        /// tree. Trace: with act A and last null, SetTarget(B) gives last A and act B; calling
        /// SetTarget(B) again then gives last B and act B.
        /// </summary>
        void SetTarget(TargetData newTarget)
        {
            //last targetdata
            if (_targetLast != _targetAct)
            {
                _targetLast = _targetAct;
            }
            //--------------------

            _targetAct = newTarget;
            

            // Null clears the tree's Target variable.
            sharedVariables.target.Value = _targetAct == null ? null : _targetAct.transform;
        }

        public void SetScriptsMasterChanged()
        {
            _agent.enabled = true;
            BehaviorTree.enabled = true;
        }

        /// <summary>
        /// Checks distance to target items
        /// </summary>
        protected IEnumerator DistanceToTargetCheck()
        {
            // Runs for as long as the component stays enabled.
            while (true)
            {
                if (_targetPotList.Count > 0)
                {
             
                    // Walks backwards because entries can be removed during the loop.
                    for (int i = _targetPotList.Count-1; i >= 0; i--)
                    {
                        // The list can shrink through other removals during the yields below, so
                        // stale indices are skipped.
                        if (i >= _targetPotList.Count)
                        {
                            continue;
                        }

                        TargetData t = _targetPotList[i];
                        if (t != null && t.transform != null)
                        {
                            t._distanceSqr = (t.transform.position - transform.position).sqrMagnitude;

                            // Yields one frame per entry to spread the work: 10 targets take 10
                            // frames plus the wait.
                            yield return null;
                        }

                        // Removes entries whose Character has died; entries without a Character
                        // stay.
                        if (t != null && t._char != null && !t._char.isAlive)
                        {
                            _targetPotList.Remove(t);
                        }

                    }
                    // Then waits _distSqrCheckRate seconds (0.8 by default) before the next pass.
                    yield return new WaitForSeconds(performanceSettings._distSqrCheckRate);
                }
                // With an empty list the loop polls once per frame.
                yield return null;
            }
        }

        /// <summary>
        /// For Editor Only
        /// </summary>
        void OnDrawGizmos()
        {
            if (_agent)
            {
                Vector3 sphereOffset = new Vector3(0, 0.5f, 0);

                // Draws each path segment in green, and a red sphere 0.5 units above every corner
                // after the first.
                for (int i = 1; i < _agent.path.corners.Length; i++)
                {
                    Gizmos.color = Color.green;

                    Gizmos.DrawLine(_agent.path.corners[i - 1], _agent.path.corners[i]);

                    Gizmos.color = Color.red;

                    Gizmos.DrawSphere(_agent.path.corners[i] + sphereOffset, 0.25f);
                }
            }
        }

    }
}
