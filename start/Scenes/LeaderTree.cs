// The level's squad leader AI: an AIGroupLeader whose group is the bot list of AIMgr, with its node tree and target marker, and the AIGenearal over it.
using AI;
using AI.BehaviorTree;
using FPS;
using UnityEngine;
using static Start.Scenes.Ui;

namespace Start.Scenes
{
    public static class LeaderTree
    {
        // Once a second the tree checks for a move order; with one it sends the group to the marker.
        public static void Build(Vector3 target, AIMgr bots)
        {
            GameObject go = Obj("AIGroupLeader", null);
            AIGroupLeader leader = go.AddComponent<AIGroupLeader>();
            leader._side = Side.Axis;
            // The master adds bots after the leader's Start, so its group shares the list they are added to and removed from.
            leader._group = new Group { _memberList = bots._aiList };
            Transform marker = Obj("Target", go.transform).transform;
            marker.position = target;

            Transform root = Obj("Tree", go.transform).transform;
            root.gameObject.AddComponent<RootBehavior>();
            Transform order = Obj("Order", root).transform;
            order.gameObject.AddComponent<Sequence>();
            Transform wait = Obj("Wait", order).transform;
            wait.gameObject.AddComponent<Timer>().waitTime = 1f;
            Obj("IsMoveTo", wait).AddComponent<AIGroupCheckOrder>().orderToCheck = OrderGroup.MoveTo;
            Obj("MoveTo", order).AddComponent<AIGroupMoveTo>().TestTr = marker;

            Obj("AIGenearal", null).AddComponent<AIGenearal>()._groupList.Add(leader);
        }
    }
}
