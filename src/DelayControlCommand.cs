/*
 * A guide command that can wait before announcing its step, then passes control to another guide
 * step when it finishes. SetParam reads a delay flag, a delay length and a next step id from
 * string parameters. OnStart either sends GuideDelayStart at once, or shows the guide mask and,
 * after the delay, sends the event, closes the mask and turns the camera off. OnFinish closes the
 * mask, turns the camera back on and sends GuideEventTrigger with the next step id, which
 * MyEventTrigger and StartGameTrigger listen for.
 */
using Qarth;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class DelayControlCommand : AbstractGuideCommand
    {
        private bool IsDelay;
        private float DelayTime;
        private int m_NextStepId = -1;

        public override void SetParam(object[] pv)
        {
            if (pv.Length == 0)
            {
                return;
            }
            // A parse failure is only logged, so fields parsed before the bad one keep their new
            // values and the rest keep their defaults.
            try
            {
                if (pv.Length > 0)
                {
                    IsDelay = Helper.String2Bool((string)pv[0]);
                }
                if (pv.Length > 1)
                {
                    DelayTime = Helper.String2Float((string)pv[1]);
                }
                if (pv.Length > 2)
                {
                    m_NextStepId = Helper.String2Int((string)pv[2]);
                }
            }
            catch (Exception ex)
            {
                Log.e(ex);
            }
        }

        protected override void OnStart()
        {
            
            // Only a positive DelayTime takes the timed path; with parameters "1","0" the event is
            // sent at once and no mask is shown.
            if (DelayTime > 0 )
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<UIID>(UIID.GuideMaskPanel, null);
                TMonoSingleton<Timer>.S.Post2Scale((value) =>
                {
                    TSingleton<EventSystem>.S.Send(EventID.GuideDelayStart, guideStep.stepID);
                    TMonoSingleton<UIMgr>.S.ClosePanelAsUIID<UIID>(UIID.GuideMaskPanel);

                    TSingleton<CameraController>.S.ActiveCamera(false);
                }, DelayTime);
            }
            else
            {
                TSingleton<EventSystem>.S.Send(EventID.GuideDelayStart, guideStep.stepID);
            }
        }
       
        protected override void OnFinish(bool forceClean)
        {
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID<UIID>(UIID.GuideMaskPanel);

            TSingleton<CameraController>.S.ActiveCamera(true);

            // With no third parameter this sends -1.
            TSingleton<EventSystem>.S.Send(EventID.GuideEventTrigger, m_NextStepId);
        }
    }
}
