// The player's prefab "PlayerChar": character root (pivot at the feet), camera rig with the first-person weapons, third-person model.
using System;
using System.Collections.Generic;
using FPS;
using Player;
using RootMotion.FinalIK;
using RootMotion.FinalIK.Demos;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Start.Scenes.Ui;

namespace Start.Scenes
{
    public static class PlayerPrefab
    {
        /// <summary>
        /// Used for every weapon declared with Side.None, and for the grenade.
        /// </summary>
        static readonly Side[] BothSides = { Side.Allies, Side.Axis };
        /// <summary>
        /// Every value of the Class enum, so the pistol and the grenade allow all classes.
        /// </summary>
        static readonly Class[] AllClasses = (Class[])Enum.GetValues(typeof(Class));

        public static void Register()
        {
            // Registering the item prefabs here puts the names Build looks up (Items/Ragdoll,
            // Items/Bullet, Items/EmptyShell) in the same registration step as PlayerChar.
            ItemPrefabs.Register();
            Engine.RegisterPrefab("PlayerChar", Build);
        }

        static GameObject Build()
        {
            GameObject go = Obj("PlayerChar", null);
            go.tag = "Character";
            Transform t = go.transform;
            go.AddComponent<PhotonView>();
            go.AddComponent<PhotonTransformView>();
            CharacterController cc = go.AddComponent<CharacterController>();
            // With centre 0.9 and height 1.8, the capsule spans y 0 to 1.8 above the root.
            cc.center = new Vector3(0f, 0.9f, 0f);
            cc.height = 1.8f;
            cc.radius = 0.4f;
            Recoil recoil = go.AddComponent<Recoil>();
            // The look is split in two: the root turns on MouseX (yaw) and the camera child turns
            // on MouseY (pitch). WDrag below is given both.
            FPS_MouseLook yaw = go.AddComponent<FPS_MouseLook>();
            yaw.axes = FPS_MouseLook.RotationAxes.MouseX;
            PlayerController player = go.AddComponent<PlayerController>();
            EquipmentManager equip = go.AddComponent<EquipmentManager>();
            CharSceneEffectController looks = go.AddComponent<CharSceneEffectController>();
            Ragdoll ragdoll = go.AddComponent<Ragdoll>();
            FPSControllerOWN fps = go.AddComponent<FPSControllerOWN>();
            NetworkChar_Player net = go.AddComponent<NetworkChar_Player>();

            // Camera rig: pitch look, camera effects, the recoil and sway parents of the first-person weapons.
            GameObject camGo = Obj("Camera", t);
            // At 1.6 the eye height sits 0.2 below the top of the 1.8 capsule.
            camGo.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            Camera cam = camGo.AddComponent<Camera>();
            FPS_MouseLook pitch = camGo.AddComponent<FPS_MouseLook>();
            pitch.axes = FPS_MouseLook.RotationAxes.MouseY;
            camGo.AddComponent<AudioListener>();
            camGo.AddComponent<TiltShift>().enabled = false;
            AimTest camAim = camGo.AddComponent<AimTest>();
            // A point 10 units straight ahead of the camera, given to NetworkChar_Player as its
            // lookTarget.
            net.lookTarget = Obj("LookTarget", camGo.transform).transform;
            net.lookTarget.localPosition = new Vector3(0f, 0f, 10f);
            PlayerCameraEffects camFx = Obj("CameraEffects", camGo.transform).AddComponent<PlayerCameraEffects>();
            // Wire.Set takes alternating member paths and values. Here it wires the damage
            // effect's overlay image, blood texture and hurt sound.
            Wire.Set(camFx, "_mainCam", cam, "tookDmgEffect.imageComp", Add<RawImage>("DamageOverlay", camFx.transform),
                "tookDmgEffect.sprites", new[] { new Texture2D("Blood") }, "tookDmgEffect.audios", new[] { UiPrefabs.Clip("Hurt", 0.5f) });

            Transform weaponPos = Obj("WeaponPos", camGo.transform).transform;
            weaponPos.localPosition = new Vector3(0.2f, -0.2f, 0.3f);
            Transform holder = Obj("WeaponHolder", weaponPos).transform;
            // Chain WeaponHolder > Recoil > WDrag. The first-person weapons are later parented
            // under WDrag, so its sway and the recoil both move them.
            WDragRotation drag = Obj("WDrag", Obj("Recoil", holder).transform).AddComponent<WDragRotation>();
            drag.mouslookX = yaw;
            drag.mouslookY = pitch;
            recoil.weaponPos = weaponPos;
            Wire.Set(recoil, "weaponHolder", holder);

            Obj("Input", t).AddComponent<UserInput>().enabled = false;

            // Third-person model: its Animator, bones (named as the ragdoll's), outfit renderers, scene items.
            GameObject model = Obj("Model", t);
            Animator anim = model.AddComponent<Animator>();
            model.AddComponent<CharAnimEvents>();
            Wire.Set(model.AddComponent<AnimSoundEvent>(), "_audios", new[] { UiPrefabs.Clip("Cloth", 0.3f) });
            AimIK aimIk = model.AddComponent<AimIK>();
            model.AddComponent<FullBodyBipedIK>();
            Transform bone = model.transform;
            foreach (string name in ItemPrefabs.Bones)
            {
                bone = Obj(name, bone).transform;
                bone.localPosition = new Vector3(0f, 0.5f, 0f);
            }
            // After the loop, bone is Head and bone.parent is Spine. Aim IK and the right hand
            // therefore hang on Spine, which sits at 1.0 in model space (0.5 per bone step).
            aimIk.solver.transform = bone.parent;
            Transform hand = Obj("RightHand", bone.parent).transform;
            Obj("WeaponSoundSource", hand).AddComponent<AudioSource>();

            SkinnedMeshRenderer upper = Obj("UpperBody", model.transform).AddComponent<SkinnedMeshRenderer>();
            // Only the upper body gets the FirstPersonHidden material through SetMatOnLocal.
            upper.gameObject.AddComponent<SetMatOnLocal>().matToSet = new Material("FirstPersonHidden");
            Wire.Set(looks, "_ownMeshManager._upperBody", upper, "_ownMeshManager._legs", Obj("Legs", model.transform).AddComponent<SkinnedMeshRenderer>(),
                "_ownMeshManager._helmet", Obj("Helmet", model.transform).AddComponent<SkinnedMeshRenderer>(), "_outfitsForSide", Outfits());

            IKController ik = Obj("IK", t).AddComponent<IKController>();
            ik.copyLoc = Obj("HeadFollow", ik.transform).AddComponent<CopyLocation>();
            // HeadFollow follows the Head bone in LateUpdate.
            ik.copyLoc.target = bone;
            ik.copyLoc.useLateUpdate = true;
            ik.camAim = camAim;

            player.anim = anim;
            player.mainCam = cam;
            player.recoil = recoil;
            // Yaw may run a full ±360, while the lay-down pitch is held to ±20.
            Wire.Set(player, "_mouseSettings._layRotLimits", new PlayerController.MouseMaxRotation { maxX = 360f, minX = -360f, maxY = 20f, miny = -20f });
            ragdoll.ragdollPrefab = Prefab("Items/Ragdoll");
            ragdoll.characterModell = model;
            // The crouch capsule (centre 0.5, height 1) spans y 0 to 1, and the lay capsule
            // (centre 0.25, height 0.5) spans y 0 to 0.5. Both keep their bottom at the feet like
            // the standing capsule.
            Wire.Set(fps, "m_Camera", cam, "m_JumpSpeed", 5f, "m_StickToGroundForce", 10f, "m_GravityMultiplier", 2f, "m_StepInterval", 5f,
                "m_RunstepLenghten", 0.7f, "m_UseHeadBob", true, "m_UseFovKick", true,
                "m_FootstepSounds", new[] { UiPrefabs.Clip("Step1", 0.3f), UiPrefabs.Clip("Step2", 0.3f) },
                "m_JumpSound", UiPrefabs.Clip("Jump", 0.3f), "m_LandSound", UiPrefabs.Clip("Land", 0.3f),
                "_charControllGeometrySettings._crouchSettings._center", new Vector3(0f, 0.5f, 0f),
                "_charControllGeometrySettings._crouchSettings._height", 1f, "_charControllGeometrySettings._crouchSettings._radius", 0.4f,
                "_charControllGeometrySettings._laySettings._center", new Vector3(0f, 0.25f, 0f),
                "_charControllGeometrySettings._laySettings._height", 0.5f, "_charControllGeometrySettings._laySettings._radius", 0.25f);

            // The weapons must exist before CombatData.Add, which collects every Weapon under the
            // player to add its Animator states.
            Weapons(drag.transform, hand);
            CombatData.Add(go);
            // One rifle slot, one pistol slot and two grenade slots. These match the slot types
            // the weapons' generalData allows.
            Wire.Set(equip, "equipSlots", new[] { Slot(SlotType.Main, WeaponType.Rifle), Slot(SlotType.Secondary, WeaponType.Pistol),
                Slot(SlotType.Extra, WeaponType.Grenade), Slot(SlotType.Extra2, WeaponType.Grenade) });
            return go;
        }

        // Main weapons differ per side; Command may take either kind. Pistol and grenade serve everyone.
        static void Weapons(Transform fp, Transform hand)
        {
            // Command appears in both lists, so it may take an SMG or a bolt-action rifle.
            Class[] smgClasses = { Class.Assault, Class.Support, Class.Command };
            Class[] rifleClasses = { Class.Rifleman, Class.Recon, Class.Command };
            SlotType[] main = { SlotType.Main };
            // The arguments after the side are magazine size, rpm, damage and fire modes. The SMGs
            // fire semi or auto; the bolt-action rifles hold 5 rounds at 60 rpm for 90 damage,
            // semi only.
            FireArm<FireArmPlayer>(fp, hand, "MP40", main, smgClasses, Side.Axis, 32, 500f, 25f, FireMode.Semi, FireMode.Auto);
            FireArm<FireArmPlayer>(fp, hand, "Thompson", main, smgClasses, Side.Allies, 30, 600f, 25f, FireMode.Semi, FireMode.Auto);
            FireArm<FireArmPlayerBoltAction>(fp, hand, "Kar98", main, rifleClasses, Side.Axis, 5, 60f, 90f, FireMode.Semi);
            FireArm<FireArmPlayerBoltAction>(fp, hand, "Springfield", main, rifleClasses, Side.Allies, 5, 60f, 90f, FireMode.Semi);
            // Side.None expands to BothSides, and the Secondary slot makes FireArm pick pistol
            // ammo and animInt 2.
            FireArm<FireArmPlayer>(fp, hand, "Pistol", new[] { SlotType.Secondary }, AllClasses, Side.None, 8, 300f, 20f, FireMode.Semi);

            // The grenade is built through Weapon directly, so it gets no ammo type, muzzle or
            // shell ejector. It uses animInt 3.
            IHandGrenade grenade = Weapon<IHandGrenade>(fp, "Grenade", new[] { SlotType.Extra, SlotType.Extra2 }, AllClasses, BothSides, 3);
            Obj("Body", grenade.transform).AddComponent<MeshRenderer>();
            Wire.Set(grenade, "_prefabName", ItemPrefabs.Grenade);
            // The hand's scene grenade is given the first-person grenade's id ("grenade").
            Wire.Set(Obj("Grenade", hand).AddComponent<SceneItem>(), "generalData.id", grenade.generalData.id);
        }

        // A first-person firearm (side None: both sides) and the scene weapon of the same id in the model's hand.
        static void FireArm<T>(Transform fp, Transform hand, string name, SlotType[] slots, Class[] classes, Side side,
            int mag, float rpm, float damage, params FireMode[] modes) where T : FireArmPlayer
        {
            // Whether a gun counts as a pistol depends only on its first slot being Secondary.
            bool pistol = slots[0] == SlotType.Secondary;
            // animInt is 2 for the pistol and 1 for every other firearm.
            T w = Weapon<T>(fp, name, slots, classes, side == Side.None ? BothSides : new[] { side }, pistol ? 2 : 1);
            w._ammoType = pistol ? AmmoType.Pistol : AmmoType.Rifle;
            w._fireModesAllowed = modes;
            Wire.Set(w, "baseStats._maxMagAmmo", mag, "baseStats._rpm", rpm, "baseStats._damage", damage, "bulletPrefab", Prefab("Items/Bullet"));
            GameObject muzzle = Obj("Muzzle", w.transform);
            muzzle.transform.localPosition = new Vector3(0f, 0f, 0.6f);
            muzzle.AddComponent<ParticleSystem>();
            muzzle.AddComponent<Light>();
            muzzle.AddComponent<MuzzleEffect>();
            Obj("Allign", muzzle.transform).AddComponent<AllignRot>().isStandard = true;
            Obj("ShellEjector", w.transform).AddComponent<ShellEjector>()._emptyshellPrefab = Prefab("Items/EmptyShell");

            SceneWeapon scene = Obj(name, hand).AddComponent<SceneWeapon>();
            // The scene weapon shares the first-person weapon's id, e.g. "MP40" gives "mp40". Its
            // shot clip is named name + "Shot", e.g. "MP40Shot".
            scene.generalData.id = w.generalData.id;
            scene._shotSound = UiPrefabs.Clip(name + "Shot", 0.5f);
        }

        static T Weapon<T>(Transform fp, string name, SlotType[] slots, Class[] classes, Side[] sides, int animInt) where T : Weapon
        {
            GameObject go = Obj(name, fp);
            // The Animator sits on the weapon's own object because CombatData.Add finds it with
            // GetComponent on each Weapon.
            go.AddComponent<Animator>();
            Obj("UpperBody", go.transform).AddComponent<SkinnedMeshRenderer>();
            T w = go.AddComponent<T>();
            // The id is the lower-cased name, e.g. "Kar98" gives "kar98". The six names used here
            // are distinct, so their ids are too.
            w.generalData = new BaseItem.GeneralData { id = name.ToLowerInvariant(), name = name, allowedSlotTypes = slots, allowedClasses = classes, allowedSides = sides };
            w._animInt = animInt;
            return w;
        }

        internal static EquipmentManager.EquipmentSlot Slot(SlotType type, WeaponType category)
        {
            return new EquipmentManager.EquipmentSlot { slotType = type, allowedWeaponCategory = new[] { category } };
        }

        // Outfit 0 per side (None too: the weapons read the outfit before a side is chosen).
        static CharSceneEffectController.OutfitsForSide[] Outfits()
        {
            List<CharSceneEffectController.OutfitsForSide> list = new List<CharSceneEffectController.OutfitsForSide>();
            // One entry per Side value, None included.
            foreach (Side side in Enum.GetValues(typeof(Side)))
            {
                CharSceneEffectController.Outfit outfit = new CharSceneEffectController.Outfit();
                // Asset names are built from the side, e.g. Side.Axis gives "AxisUniform",
                // "AxisTrousers" and "AxisHelmet".
                outfit._matSettings._upperBodyMat = new[] { new Material(side + "Uniform") };
                outfit._matSettings._legMat = new[] { new Material(side + "Trousers") };
                outfit._matSettings._helmetMat = new[] { new Material(side + "Helmet") };
                outfit._meshSettings._upperBody = new Mesh(side + "UpperBody");
                outfit._meshSettings._legs = new Mesh(side + "Legs");
                outfit._meshSettings._helmet = new Mesh(side + "Helmet");
                // "_outfits = { outfit }" is a collection initializer: it calls Add on the list
                // the new object already holds rather than assigning a new one.
                list.Add(new CharSceneEffectController.OutfitsForSide { _side = side, _outfits = { outfit } });
            }
            return list.ToArray();
        }
    }
}
