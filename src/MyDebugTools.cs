/*
 * A singleton that holds debug switches and a helper that draws a 200 by 120 immediate-mode GUI
 * button, returning true in the frame the button is clicked.
 */
using UnityEngine;
using Qarth;
using DG.Tweening;
using SydaTia.Game;

namespace SydaTia.Game
{
    public class MyDebugTools : TMonoSingleton<MyDebugTools>
    {
        public bool isOpenMenu = false;

        public double debugLifeRate = 1;
        private void OnGUI()
        {
            if (isOpenMenu == true)
            {

            }
        }
        public bool ButtonClick(string buttonName)
        {
            return GUILayout.Button(buttonName, GUILayout.Width(200), GUILayout.Height(120));
        }
    }
}
