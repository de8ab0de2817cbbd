/*
 * Shows or hides a car together with its background and time text. True makes both white and
 * activates the car; false turns them clear and deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class HideCarCtrller : MonoBehaviour
    {
        public Image imgBG;

        public Text txtTime;

        public GameObject objCar;

        public void SetState(bool state)
        {
            imgBG.color = state ? Color.white : Color.clear;
            txtTime.color = state ? Color.white : Color.clear;

            objCar.SetActive(state);
        }
    }
}
