/*
 * Composite behavior-tree node that gathers the Behavior on each direct child transform in Awake.
 * When it is left, it stops its whole subtree, recursing into child Nodes before switching each
 * one off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AI.BehaviorTree
{
	public class Node : Behavior
	{
		public Behavior[] ChildNodes;
		
		protected Behavior firstChildNode;
		
		protected override void Awake ()
		{
			base.Awake ();
			ChildNodes = GetAllChildNodes ();
			// Requires at least one child transform; ChildNodes[0] throws on a node with none.
			firstChildNode = ChildNodes [0];
		}
		
		public override void OnLeave ()
		{
			base.OnLeave ();
			StopAllChildren ();
		}
		
		protected override void PerformLeaveNode (BH_ReturnCode returnCode)
		{
			StopAllChildren ();
			base.PerformLeaveNode (returnCode);
		}
		
		public void StopAllChildren ()
		{
			foreach (Behavior node in ChildNodes) {
				Node childNode = node as Node;
				if (childNode) {
					childNode.StopAllChildren ();
				}
				node.SetBehavior (false);
			}
		}
		
		//only check direct child nodes, not the nodes nested below them
		protected Behavior[] GetAllChildNodes ()
		{
			List<Behavior> childNodes = new List<Behavior> ();
			foreach (Transform child in transform) {
				Behavior node = child.GetComponent<Behavior> ();
				// A child without a Behavior adds a null entry.
				childNodes.Add (node);
			}
			return childNodes.ToArray ();
		}
	}
}
