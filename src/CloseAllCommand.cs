/*
 * A guide command that only parses an optional close time from its first string parameter;
 * otherwise closetime stays 1, and both hooks are empty.
 */
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class CloseAllCommand : AbstractGuideCommand
    {
        private float closetime = 1;


        public override void SetParam(object[] pv)
        {
            if (pv.Length > 0)
            {
                closetime = Helper.String2Float((string)pv[0]);
            }
        }

        protected override void OnStart()
        {
          
        }

        protected override void OnFinish(bool forceClean)
        {
           
        }
    }
}
