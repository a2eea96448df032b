/*
 * Tree action that picks a capture area and writes it, along with its transform, into two shared
 * variables. On each update it asks the current GamemodeObj for areas, either only those
 * capturable from ai._mySide or all of them. When the list is empty it clears both outputs and
 * fails; otherwise it picks the nearest or a random area and succeeds.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using AI;

namespace BehaviorDesigner.Runtime.Tasks.AI
{
    [TaskCategory("AI")]
    public class FindCapturebleArea : AIAction
    {
        public bool _findEnemyAreasONLY = true;
        public bool _findRandomArea;

        public SharedCaptureArea foundCaptureArea;
        public SharedTransform foundCaptureAreaTr;
        
        GamemodeObj gamemodeObj;
        List<CaptureArea> _areasToCapture = new List<CaptureArea>();

        public override void OnStart()
        {
            base.OnStart();
            // Null when the current gamemode is not a GamemodeObj.
            gamemodeObj = GamemodeManager.CurrentGamemode as GamemodeObj;
        }
        public override TaskStatus OnUpdate()
        {
            if ( _findEnemyAreasONLY)
            {
                _areasToCapture =  gamemodeObj.GetCatpurebleAreasFromEnemy(ai._mySide);
            }
            else
            {
                _areasToCapture = gamemodeObj.GetCatpurebleAreasAll(true);
            }

            if (_areasToCapture.Count <= 0)
            {
                FoundCaptureArea(null);
                return TaskStatus.Failure;
            }


            if (!_findRandomArea)
                FindNearesCaptureArea();
            else
                FindRandomArea();


            return TaskStatus.Success;
        }

        void FoundCaptureArea(CaptureArea found)
        {
            foundCaptureArea.Value = found;
            // The transform output is cleared together with the area.
            foundCaptureAreaTr.Value = found == null ? null : found.transform;
        }
        void FindNearesCaptureArea()
        {
            List<Transform> cPAreasTr = new List<Transform>();

            foreach (var capArea in _areasToCapture)
            {
                cPAreasTr.Add(capArea.transform);
            }

           Transform nearest = Helper.FindNearestTransform(cPAreasTr, ai.transform);
            // Maps the nearest transform back to its area. The loop has no break, so with two
            // areas on one transform the later one wins, and with no match the outputs keep their
            // earlier values.
            foreach (var capArea  in _areasToCapture)
            {
                if (capArea.transform == nearest)
                {
                    FoundCaptureArea(capArea);
                }
            }
        }
        void FindRandomArea()
        {
            // The integer Range excludes its maximum, so the index is valid for any non-empty
            // list.
            int findInd = UnityEngine.Random.Range(0, _areasToCapture.Count);
            FoundCaptureArea(_areasToCapture[findInd]);
        }
    }
}
