// The bot's prefab "ai": its components, hit collider, eye, sensor, rifle, order nodes and Behavior Designer tree.
using AI;
using AI.BehaviorTree;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.AI;
using BehaviorDesigner.Runtime.Tasks.Char;
using BehaviorDesigner.Runtime.Tasks.Movement;
using FPS;
using UnityEngine;
using static Start.Scenes.Ui;
using BdSelector = BehaviorDesigner.Runtime.Tasks.Selector;
using BdSequence = BehaviorDesigner.Runtime.Tasks.Sequence;
using MS = Character.MovementState;
using Tree = BehaviorDesigner.Runtime.BehaviorTree;

namespace Start.Scenes
{
    public static class AiPrefab
    {
        public static void Register()
        {
            // Build runs when the engine calls it under the name ai, not here.
            Engine.RegisterPrefab("ai", Build);
        }

        static GameObject Build()
        {
            GameObject go = Obj("ai", null);
            go.tag = "Character";
            Transform t = go.transform;
            go.AddComponent<PhotonView>();
            go.AddComponent<PhotonTransformView>();
            // The kinematic body keeps physics from moving the bot; the capsule's default height
            // is 2, so a center of 1 puts it from the feet at 0 up to 2.
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);

            GameObject model = Obj("Model", t);
            Animator anim = model.AddComponent<Animator>();
            Transform bone = model.transform;
            // Each bone name becomes a child of the one before, giving one chain under Model in
            // ItemPrefabs.Bones order.
            foreach (string name in ItemPrefabs.Bones)
                bone = Obj(name, bone).transform;

            AISoldierController ai = go.AddComponent<AISoldierController>();
            ai.anim = anim;
            // The agent already on the object once AISoldierController is added starts disabled,
            // as does the tree.
            go.GetComponent<NavMeshAgent>().enabled = false;
            Tree tree = go.AddComponent<Tree>();
            tree.enabled = false;
            Behaviour(tree);
            EquipmentManager equip = go.AddComponent<EquipmentManager>();
            // One equipment slot: the Main slot, holding a rifle.
            Wire.Set(equip, "equipSlots", new[] { PlayerPrefab.Slot(SlotType.Main, WeaponType.Rifle) });
            // One default outfit per side, Allies first, then Axis.
            Wire.Set(go.AddComponent<CharSceneEffectController>(), "_outfitsForSide", new[] { Outfit(Side.Allies), Outfit(Side.Axis) });
            Ragdoll ragdoll = go.AddComponent<Ragdoll>();
            ragdoll.ragdollPrefab = Prefab("Items/Ragdoll");
            ragdoll.characterModell = model;
            NetworkChar_AI net = go.AddComponent<NetworkChar_AI>();
            net.lookTarget = Obj("LookTarget", t).transform;
            // The look target sits 1.5 up and 10 ahead in the bot's local space.
            net.lookTarget.localPosition = new Vector3(0f, 1.5f, 10f);

            // The eye sits 1.6 up and 0.1 forward of the root.
            Obj("Eye", t).AddComponent<Perspective>().transform.localPosition = new Vector3(0f, 1.6f, 0.1f);
            GameObject sensor = Obj("Sensor", t);
            sensor.layer = 2; // Ignore Raycast: bullets and sight lines pass the trigger
            sensor.transform.localPosition = new Vector3(0f, 1f, 0f);
            PotTargetsCheck check = sensor.AddComponent<PotTargetsCheck>();
            check.sphere = sensor.AddComponent<SphereCollider>();
            check.sphere.isTrigger = true;
            // The trigger's radius and the check's own radius are both set to 30 in one chained
            // assignment, so changing one means changing both here.
            check.sphere.radius = check.radius = 30f;
            // Its own kinematic body keeps the sensor's trigger apart from the root's body, so
            // trigger events are reported on the sensor.
            sensor.AddComponent<Rigidbody>().isKinematic = true;

            FireArmAI rifle = Obj("Rifle", t).AddComponent<FireArmAI>();
            rifle.transform.localPosition = new Vector3(0.2f, 1.4f, 0.3f);
            // The rifle may sit in the Main slot, for Riflemen and Assaults on either side.
            rifle.generalData = new BaseItem.GeneralData { id = "k98", name = "Kar98", allowedSlotTypes = new[] { SlotType.Main },
                allowedClasses = new[] { Class.Rifleman, Class.Assault }, allowedSides = new[] { Side.Allies, Side.Axis } };
            rifle._actMagAmmo = 5;
            // The muzzle point is 0.6 ahead of the rifle object.
            rifle.shootFromTr = Obj("ShootFrom", rifle.transform).transform;
            rifle.shootFromTr.localPosition = new Vector3(0f, 0f, 0.6f);
            // Five rounds loaded out of a five-round magazine; at 60 rounds per minute that is one
            // shot a second.
            Wire.Set(rifle, "baseStats._maxMagAmmo", 5, "baseStats._rpm", 60f);

            // The order nodes go under a Brain child that carries RootBehavior.
            Orders(Obj("Brain", t).AddComponent<RootBehavior>().transform);
            return go;
        }

        static CharSceneEffectController.OutfitsForSide Outfit(Side side)
        {
            // The collection initializer calls Add on the _outfits list the class already holds,
            // putting one default Outfit in it.
            return new CharSceneEffectController.OutfitsForSide { _side = side, _outfits = { new CharSceneEffectController.Outfit() } };
        }

        // A squad member's order nodes: wait for an order, and for a move order walk to its point and report it done.
        static void Orders(Transform brain)
        {
            // The Obj calls set the sibling order WaitForOrder, IsMoveTo, MoveTo, Report under the
            // sequence; reordering them changes the order of the steps.
            Transform order = Obj("Order", brain).transform;
            order.gameObject.AddComponent<AI.BehaviorTree.Sequence>();
            OnAI_Event wait = Obj("WaitForOrder", order).AddComponent<OnAI_Event>();
            // Waiting ends with Success when a new order arrives.
            wait.eventOptions = new[] { new OnAI_Event.EventOptions { eve = OnAI_Event.Event.OnNewOrderRecieved } };
            wait.Return = BH_ReturnCode.Success;
            Obj("IsMoveTo", order).AddComponent<CheckOrder>().OrderToCheck = OrderIndividual.MoveTo;
            AI.Move move = Obj("MoveTo", order).AddComponent<AI.Move>();
            // The move heads for the MoveTo position, and the report then marks the order as
            // succeeded.
            move.movePos = Positions.MoveTo;
            Obj("Report", order).AddComponent<ReportOrderUpdate>().succeeded = true;
        }

        // Target in sight: stand and shoot. Hit: run to cover. Otherwise walk to the nearest area to take, or patrol.
        static void Behaviour(Tree tree)
        {
            // Named tree variables that the tasks share by name: speed, stance, target, heard
            // transform and the direction of the last hit.
            tree.Variables.AddRange(new SharedVariable[] { new SharedFloat { Name = "Speed" }, new SharedInt { Name = "Stance" },
                new SharedTransform { Name = "Target" }, new SharedTransform { Name = "hearedTransform" }, new SharedVector3 { Name = "TookHitDir" } });
            // Unnamed and not in Variables: the area task writes the found area into this object,
            // and the seek task reads it through the same reference.
            SharedTransform area = new SharedTransform();
            // The selector tries branches top to bottom; the shoot branch aborts Both ways, so a
            // target in sight interrupts lower branches and losing sight stops shooting, while a
            // hit interrupts only capture and patrol and does not restart itself.
            tree.RootTask = Composite(new BdSelector(), AbortType.None,
                Composite(new BdSequence(), AbortType.Both, new HasTarget(), new IstargetInSight(), State(MS.Idle), new Shoot()),
                Composite(new BdSequence(), AbortType.LowerPriority, new HasReceivedEvent { eventName = "HealthChangedEvent" }, State(MS.Runn), new MoveToCover { maxDistance = 20f }),
                Composite(new BdSequence(), AbortType.None, new FindCapturebleArea { foundCaptureArea = new SharedCaptureArea(), foundCaptureAreaTr = area },
                    State(MS.WalkNormal), new CustomSeek { targetTransform = area }),
                Composite(new BdSequence(), AbortType.None, State(MS.WalkSlow), new PatrolArea { patrolAroundCurrentPos = true, waypointPauseDuration = 1f }));
        }

        /// <summary>
        /// Sets the abort type, then appends the children in the order given, which is the order
        /// the composite holds them.
        /// </summary>
        static Task Composite(Composite c, AbortType abort, params Task[] children)
        {
            c.abortType = abort;
            c.children.AddRange(children);
            return c;
        }

        /// <summary>
        /// Stance is always Stand; only the movement state differs between branches: Idle, Runn,
        /// WalkNormal or WalkSlow.
        /// </summary>
        static Task State(MS move)
        {
            return new SetCharState { newMovementState = move, newStance = Character.Stance.Stand };
        }
    }
}
