using UnityEngine;

namespace AI.BehaviorTree
{
	/// <summary>
	/// Top of the tree: runs its children one after another and starts again at the first once the
	/// last is reached.
	/// </summary>
	public class RootBehavior : Node
	{

		private Behavior[] allNodes;

		protected override void Awake ()
		{
			// Does not call base.Awake, so firstChildNode stays unset here.
			ChildNodes = GetAllChildNodes ();
		}

		void Start ()
		{
			//get all nodes 

			allNodes = GetComponentsInChildren<Behavior> ();
			// Every node in the hierarchy is switched off first so only the first child is active
			// when the tree starts.
			foreach (Behavior node in allNodes) {
				node.SetBehavior (false);		
			}

			SetBehavior (true);
			ChildNodes [0].SetBehavior (true);
		}

		public override void UpdateNode ()
		{
		
			for (int i = 0; i < ChildNodes.Length; i++) {
			
				int i_next = i + 1;
			
				// Reaching the last index restarts the sequence, so the last child's own return
				// code is never examined.
				if (i_next >= ChildNodes.Length) {
					ChildNodes [0].SetBehavior (true);
					Debug.Log ("RESTART");
					return;
				}
			
				// Running children are switched off; with Success the next child is started.
				// Failure leaves the child as it is.
				if (ChildNodes [i].ReturnCode == BH_ReturnCode.Running) {			
					ChildNodes [i].SetBehavior (false);
				} else if (ChildNodes [i].ReturnCode == BH_ReturnCode.Success) {
					ChildNodes [i].SetBehavior (false);
					ChildNodes [i_next].SetBehavior (true);
				}
			}
		}
		
		/// <summary>
		/// Switches off every node found in Start, then the root itself.
		/// </summary>
		public void StopBehaviorTree ()
		{
			foreach (Behavior node in allNodes) {
				Node childNode = node as Node;
				if (childNode) {
					childNode.StopAllChildren ();
				}
				node.SetBehavior (false);
			}
			SetBehavior (false);
		}
	}
}
