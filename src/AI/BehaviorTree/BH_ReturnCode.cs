namespace AI.BehaviorTree
{
    // What a node reports to its parent: Running while it works, then Success or Failure.
    public enum BH_ReturnCode
    {
        Inactive,
        Failure,
        Success,
        Running
    }

    public delegate void BehaviorReturn(BH_ReturnCode returnCode);
}
