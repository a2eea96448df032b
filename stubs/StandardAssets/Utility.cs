// Stand-in for Standard Assets' FOVKick, CurveControlledBob and LerpControlledBob (camera field-of-view kick and head bob).
using System;
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    [Serializable]
    public class FOVKick
    {
        internal Camera Camera;
        internal float originalFov;
        internal float FOVIncrease = 3f;
        internal float TimeToIncrease = 1f;
        internal float TimeToDecrease = 1f;
        internal AnimationCurve IncreaseCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

        public void Setup(Camera camera)
        {
            Camera = camera;
            originalFov = camera.fieldOfView;
        }

        // The field of view rises from the original by the curve times FOVIncrease.
        public IEnumerator FOVKickUp()
        {
            float t = Mathf.Abs((Camera.fieldOfView - originalFov) / FOVIncrease) * TimeToIncrease;
            while (t < TimeToIncrease)
            {
                Camera.fieldOfView = originalFov + IncreaseCurve.Evaluate(t / TimeToIncrease) * FOVIncrease;
                t += Time.deltaTime;
                yield return null;
            }
            Camera.fieldOfView = originalFov + IncreaseCurve.Evaluate(1f) * FOVIncrease;
        }

        // ... and falls back along the same curve to the original.
        public IEnumerator FOVKickDown()
        {
            float t = Mathf.Abs((Camera.fieldOfView - originalFov) / FOVIncrease) * TimeToDecrease;
            while (t > 0f)
            {
                Camera.fieldOfView = originalFov + IncreaseCurve.Evaluate(t / TimeToDecrease) * FOVIncrease;
                t -= Time.deltaTime;
                yield return null;
            }
            Camera.fieldOfView = originalFov;
        }
    }

    [Serializable]
    public class CurveControlledBob
    {
        public float HorizontalBobRange = 0.33f;
        public float VerticalBobRange = 0.33f;
        internal AnimationCurve Bobcurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f),
            new Keyframe(1.5f, -1f), new Keyframe(2f, 0f));
        /// <summary>
        /// Fixed at 2, the last key's time of the default Bobcurve; Standard Assets takes the cycle
        /// length from the curve's last key in Setup, so a different curve needs this changed by
        /// hand.
        /// </summary>
        internal float BobcurveLength = 2f;
        internal float VerticaltoHorizontalRatio = 1f;
        float cyclePositionX;
        float cyclePositionY;
        float bobBaseInterval;
        Vector3 originalCameraPosition;

        public void Setup(Camera camera, float bobBaseInterval)
        {
            this.bobBaseInterval = bobBaseInterval;
            originalCameraPosition = camera.transform.localPosition;
        }

        // The camera's local position offset by the curve at the current cycle point; the cycle
        // advances with the speed, one curve length per bobBaseInterval.
        public Vector3 DoHeadBob(float speed)
        {
            float x = originalCameraPosition.x + Bobcurve.Evaluate(cyclePositionX) * HorizontalBobRange;
            float y = originalCameraPosition.y + Bobcurve.Evaluate(cyclePositionY) * VerticalBobRange;
            cyclePositionX += speed * Time.deltaTime / bobBaseInterval;
            cyclePositionY += speed * Time.deltaTime / bobBaseInterval * VerticaltoHorizontalRatio;
            if (cyclePositionX > BobcurveLength)
                cyclePositionX -= BobcurveLength;
            if (cyclePositionY > BobcurveLength)
                cyclePositionY -= BobcurveLength;
            return new Vector3(x, y, originalCameraPosition.z);
        }
    }

    [Serializable]
    public class LerpControlledBob
    {
        internal float BobDuration = 0.2f;
        internal float BobAmount = 0.1f;
        float offset;

        public float Offset()
        {
            return offset;
        }

        // The offset dips to BobAmount over BobDuration and comes back over the same time.
        public IEnumerator DoBobCycle()
        {
            float t = 0f;
            while (t < BobDuration)
            {
                offset = Mathf.Lerp(0f, BobAmount, t / BobDuration);
                t += Time.deltaTime;
                yield return null;
            }
            t = 0f;
            while (t < BobDuration)
            {
                offset = Mathf.Lerp(BobAmount, 0f, t / BobDuration);
                t += Time.deltaTime;
                yield return null;
            }
            offset = 0f;
        }
    }
}
