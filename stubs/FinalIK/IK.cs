// Stand-in for FinalIK's AimIK and FullBodyBipedIK components and their solvers: they keep their settings, no bones are bent.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public abstract class SolverManager : MonoBehaviour
    {
        // The component stops updating its solver; the caller then updates it by hand.
        public void Disable()
        {
            enabled = false;
        }
    }

    public class AimIK : SolverManager
    {
        public IKSolverAim solver = new IKSolverAim();
    }

    public class FullBodyBipedIK : SolverManager
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }

    [Serializable]
    public abstract class IKSolver
    {
        public float IKPositionWeight = 1f;

        public void Update() { }
    }

    [Serializable]
    public class IKSolverAim : IKSolver
    {
        public Transform transform;
        public Vector3 axis = Vector3.forward;
        public float poleWeight;
    }

    [Serializable]
    public class IKSolverFullBodyBiped : IKSolver { }
}
