/*
 * A guide command that parses a target position and camera size from its parameters and turns the
 * camera back on when the step finishes; its start hook is empty.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class PlaceLocateCommand : AbstractGuideCommand
    {
        private Vector3 m_Position = Vector3.zero;
        /// <summary>
        /// This stays 200 unless a second parameter is given.
        /// </summary>
        private float m_CameraSize = 200;

        public override void SetParam(object[] pv)
        {
            if (pv.Length == 0)
            {
                return;
            }
            try
            {
                if (pv.Length > 0)
                {
                    // The position is a '|'-separated vector such as "1|2|0"; a parse error is
                    // logged and leaves later fields at their defaults.
                    m_Position = Helper.String2Vector3((string)pv[0], '|');
                }
                if (pv.Length > 1)
                {
                    m_CameraSize = Helper.String2Float((string)pv[1]);
                }
            }
            catch (System.Exception ex)
            {
                Log.e(ex);
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnFinish(bool forceClean)
        {
            TSingleton<CameraController>.S.ActiveCamera(true);
        }
        /// <summary>
        /// Ends this guide step through FinishStep.
        /// </summary>
        private void OnGuideBtnClick()
        {
            FinishStep();
        }
    }
}
