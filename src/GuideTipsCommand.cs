/*
 * A guide command that shows MyGuideTipsPanel with localized tip text and an optional offset, and
 * ends its step when the panel invokes the callback it was given.
 */
using Qarth;
using System;
using UnityEngine;

namespace SydaTia.Game
{
    public class GuideTipsCommand : AbstractGuideCommand
    {
        private string m_TipsKey;
        private Vector3 m_Offset;

        public override void SetParam(object[] pv)
        {
            if (pv.Length == 0)
            {
                Log.w("PlayAudioCommand Init With Invalid Param.");
                return;
            }
            m_TipsKey = (string)pv[0];
            if (pv.Length > 1)
            {
                // The second parameter is a '|'-separated vector such as "0|50|0"; without it the
                // offset stays Vector3.zero.
                m_Offset = Qarth.Helper.String2Vector3((string)pv[1], '|');
            }
        }

        protected override void OnStart()
        {
            // CallBackMethod is handed to the panel so the panel can end this step through
            // FinishStep.
            TMonoSingleton<UIMgr>.S.OpenTopPanel<UIID>(UIID.MyGuideTipsPanel, null, GetGuideText(m_TipsKey), new Action(CallBackMethod), m_Offset);
           
        }

        protected override void OnFinish(bool forceClean)
        {
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID<UIID>(UIID.MyGuideTipsPanel);
           
        }

        private string[] GetGuideText(string guideKey)
        {
            // The localized string is split on ';', so "a;b" yields two text entries.
            return TDLanguageTable.Get(guideKey).Split(';');
        }

        private void CallBackMethod()
        {
            FinishStep();
        }
    }
}
