// The level "Test": tagged static ground and walls, the four game modes with their spawn points and capture areas, and the level's managers.
using FPS;
using UnityEngine;
using static Start.Scenes.Ui;

namespace Start.Scenes
{
    public static class LevelScene
    {
        public static void Register()
        {
            // Build is handed over here under the level name Levels._test, not called.
            Engine.RegisterScene(Levels._test, Build);
        }

        static void Build()
        {
            // The ground is 1 unit thick and centred at y -0.5, so its top face is at y 0, where
            // every spawn point and area below is placed. Walls and boxes likewise rest on it,
            // e.g. the wall's centre at y 2 with height 4 spans y 0 to 4.
            Surface("Ground", "Terrain", new Vector3(0, -0.5f, 0), new Vector3(120, 1, 120));
            Surface("Wall", "Concrete", new Vector3(0, 2, 30), new Vector3(20, 4, 1));
            Surface("Shed", "Wood", new Vector3(-12, 1.5f, 8), new Vector3(4, 3, 4));
            Surface("Container", "Metal", new Vector3(12, 1.5f, -8), new Vector3(6, 3, 2.5f));

            // Every mode object is a child of GamemodeManager. Only TeamDeathmatch and Objective
            // get spawn points here; Deathmatch and Sector get none of their own.
            Transform modes = Obj("GamemodeManager", null).transform;
            modes.gameObject.AddComponent<GamemodeManager>();
            Obj("Deathmatch", modes).AddComponent<GamemodeD>();
            Transform td = Obj("TeamDeathmatch", modes).transform;
            td.gameObject.AddComponent<GamemodeTD>();
            // Axis spawns at x -40 and Allies at x 40, two per side, each pair 8 units apart on z.
            Spawn(td, Side.Axis, new Vector3(-40, 0, -4));
            Spawn(td, Side.Axis, new Vector3(-40, 0, 4));
            Spawn(td, Side.Allies, new Vector3(40, 0, -4));
            Spawn(td, Side.Allies, new Vector3(40, 0, 4));
            Transform obj = Obj("Objective", modes).transform;
            obj.gameObject.AddComponent<GamemodeObj>();
            // The two bases are pre-owned and cannot be captured. AreaA and AreaB start with
            // Side.None and can be captured.
            Area(obj, "AxisBase", Side.Axis, false, new Vector3(-45, 0, 0));
            Area(obj, "AlliesBase", Side.Allies, false, new Vector3(45, 0, 0));
            Area(obj, "AreaA", Side.None, true, new Vector3(0, 0, -20));
            Area(obj, "AreaB", Side.None, true, new Vector3(0, 0, 20));
            Obj("Sector", modes).AddComponent<GamemodeSector>();

            Obj("SpwanController", null).AddComponent<SpwanController>();
            GameObject ai = Obj("AIMgr", null);
            ai.AddComponent<PhotonView>();
            AIMgr bots = ai.AddComponent<AIMgr>();
            bots.maxAiCount = 8;
            GameObject squads = Obj("SquadManager", null);
            squads.AddComponent<PhotonView>();
            squads.AddComponent<SquadManager>();
            GameObject cam = Obj("DeathCam", null);
            cam.tag = "DeathCam";
            cam.transform.position = new Vector3(0, 20, -40);
            cam.AddComponent<Camera>();
            cam.AddComponent<DeathCam>();
            Obj("InRoomChatOWN", null).AddComponent<InRoomChatOWN>();
            // The leader's group is this AIMgr's bot list. Its move marker is at (-20, 0, 0),
            // halfway between the centre and the Axis base at x -45.
            LeaderTree.Build(new Vector3(-20, 0, 0), bots);
        }

        /// <summary>
        /// The tag carries the surface kind (Terrain, Concrete, Wood, Metal) passed in by Build.
        /// </summary>
        static void Surface(string name, string tag, Vector3 position, Vector3 size)
        {
            GameObject go = Obj(name, null);
            go.tag = tag;
            go.isStatic = true;
            go.transform.position = position;
            // The collider's centre stays at its default zero, so position is the box's centre and
            // size is its full extent.
            go.AddComponent<BoxCollider>().size = size;
        }

        static void Spawn(Transform parent, Side side, Vector3 position)
        {
            GameObject go = Obj("SpwanPoint", parent);
            go.transform.position = position;
            go.AddComponent<SpwanPoint>().side = side;
        }

        // A capture area: trigger sphere, PhotonView, a flag renderer and two spawn points.
        static void Area(Transform parent, string name, Side owner, bool capturable, Vector3 position)
        {
            GameObject go = Obj(name, parent);
            go.transform.position = position;
            go.AddComponent<SphereCollider>().isTrigger = true;
            // This layer is the one the bullet prefab's hit mask leaves out.
            go.layer = 2; // Ignore Raycast: bullets and sight lines pass the trigger
            // The same SphereCollider added two lines above is fetched back here to set its 6-unit
            // radius.
            go.GetComponent<SphereCollider>().radius = 6;
            go.AddComponent<PhotonView>();
            CaptureArea area = go.AddComponent<CaptureArea>();
            area.ownedBy = owner;
            area.isCaptureble = capturable;
            area._flagMeshRenderer = Obj("Flag", go.transform).AddComponent<MeshRenderer>();
            area._flagMeshRenderer.material = new Material("Flag");
            // Both spawn points take the area's owner, so AreaA and AreaB get Side.None spawns.
            // For AxisBase at (-45, 0, 0) they land at (-47, 0, 2) and (-43, 0, -2).
            Spawn(go.transform, owner, position + new Vector3(-2, 0, 2));
            Spawn(go.transform, owner, position + new Vector3(2, 0, -2));
        }
    }
}
