// The prefabs the player's weapons and death spawn: bullet, empty shell, grenade (Resources name "Grenade") and ragdoll.
using UnityEngine;
using static Start.Scenes.Ui;

namespace Start.Scenes
{
    public static class ItemPrefabs
    {
        /// <summary>
        /// This one constant is both the name the grenade prefab is registered under and the prefab
        /// name handed to the grenade weapon in PlayerPrefab, so the two cannot drift apart.
        /// </summary>
        public const string Grenade = "Grenade";
        /// <summary>
        /// The order matters: Ragdoll chains these as parent and child (Hips, then Spine, then
        /// Head), and the player's model builds its bone chain from the same list.
        /// </summary>
        public static readonly string[] Bones = { "Hips", "Spine", "Head" };

        public static void Register()
        {
            Engine.RegisterPrefab("Items/Bullet", () =>
            {
                Projectile p = Obj("Bullet", null).AddComponent<Projectile>();
                // ~(1 << 2) sets every layer bit except bit 2. Layer 2 is where the capture-area
                // triggers sit, so it is the one layer left out of what a bullet is set to hit.
                p._whatToHit = new LayerMask { value = ~(1 << 2) };
                return p.gameObject;
            });
            Engine.RegisterPrefab("Items/EmptyShell", () => Obj("EmptyShell", null).AddComponent<ShellEmpty>().gameObject);
            Engine.RegisterPrefab(Grenade, () =>
            {
                GameObject go = Obj(Grenade, null);
                go.AddComponent<PhotonView>();
                go.AddComponent<SphereCollider>().radius = 0.05f;
                go.AddComponent<HandGrenadePrefab>();
                return go;
            });
            Engine.RegisterPrefab("Items/Ragdoll", Ragdoll);
        }

        static GameObject Ragdoll()
        {
            GameObject go = Obj("Ragdoll", null);
            RagdollPrefab rag = go.AddComponent<RagdollPrefab>();
            Transform parent = go.transform;
            foreach (string bone in Bones)
            {
                // Each bone becomes the parent of the next, giving Hips > Spine > Head, each with
                // its own Rigidbody.
                parent = Obj(bone, parent).transform;
                parent.gameObject.AddComponent<Rigidbody>();
            }
            rag._meshRenderer._upperBody = Obj("UpperBody", go.transform).AddComponent<SkinnedMeshRenderer>();
            rag._meshRenderer._legs = Obj("Legs", go.transform).AddComponent<SkinnedMeshRenderer>();
            rag._meshRenderer._helmet = Obj("Helmet", go.transform).AddComponent<SkinnedMeshRenderer>();
            go.AddComponent<DestroySelf>().delay = 10f;
            return go;
        }
    }
}
