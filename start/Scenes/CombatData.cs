// The combat jobs' Animator data of "PlayerChar": reload, bolt and grenade-throw states with their events, and the weapons' idle state where aiming is allowed again.
using UnityEngine;

namespace Start.Scenes
{
    public static class CombatData
    {
        public static void Add(GameObject player)
        {
            // The model's states send the events to CharAnimEvents beside it; the grenade's throw readies the next one at its end.
            Animator model = player.GetComponent<Player.PlayerController>().anim;
            model.AddState("Reload", 2f, "Reload", Finished(2f));
            model.AddState("BoltReload", 1f, "BoltReload", Finished(1f));
            model.AddState("Fire", 1f, "Fire", new AnimationEventData("SpwanGrenade", 0.5f), Finished(1f));

            // Each first-person weapon: leaving "Idle" for anything but "Fire" stops aiming, coming back allows it.
            foreach (Weapon w in player.GetComponentsInChildren<Weapon>(true))
            {
                Animator a = w.GetComponent<Animator>();
                a.AddState("Idle", 1f);
                a.AddBehaviour("Idle", new SMBAimingAllowed());
                a.AddState("Fire", 0.1f, "Fire");
                a.AddState("Reload", 2f, "Reload");
                a.AddState("BoltReload", 1f, "BoltReload");
            }
        }

        static AnimationEventData Finished(float at) { return new AnimationEventData("FinishedReload", at); }
    }
}
