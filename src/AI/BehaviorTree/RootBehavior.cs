using UnityEngine;

namespace AI.BehaviorTree
{
	/// <summary>
	/// Top of the tree: runs its children one after another and starts again at the first once the
	/// last has finished or a child fails.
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
			
				// Only the child that has finished is handled; running and switched-off children are
				// passed over.
				if (ChildNodes [i].ReturnCode == BH_ReturnCode.Inactive || ChildNodes [i].ReturnCode == BH_ReturnCode.Running) {
					continue;
				}
			
				// The last child's report, or a failure, restarts the sequence at the first child.
				if (i_next >= ChildNodes.Length || ChildNodes [i].ReturnCode == BH_ReturnCode.Failure) {
					ChildNodes [i].SetBehavior (false);
					ChildNodes [0].SetBehavior (true);
					Debug.Log ("RESTART");
					return;
				}
			
				// With Success the next child is started.
				ChildNodes [i].SetBehavior (false);
				ChildNodes [i_next].SetBehavior (true);
				return;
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
