/*
 * Drives a button's cooldown display: a radial mask image and a countdown label are shown while a
 * cooldown runs, and IsBtnInCD reports whether one is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class BtnCDCtrller : MonoBehaviour
    {
        [SerializeField]
        private Image _imgMask;
        [SerializeField]
        private Text _txtCd;
        private bool _bInCD = false;
        public bool IsBtnInCD { get { return _bInCD; } }

        private void Awake()
        {
            _bInCD = false;
        }

        public void SetCd(int total,int current)
        {
            // When current reaches total, the cooldown ends and both the mask and the label are
            // hidden.
            if (current == total)
            {
                _imgMask.gameObject.SetActive(false);
                _txtCd.gameObject.SetActive(false);
                _bInCD = false;
                return;
            }
            // Fill is the share of time remaining. For example, total 10 and current 3 give 0.7,
            // and the label shows 7.
            _imgMask.fillAmount = (total - current) * 1.0f / total;

            _txtCd.text = (total - current).ToString();
            _imgMask.gameObject.SetActive(true);
            _txtCd.gameObject.SetActive(true);
            
            _bInCD = true;
        }
    }

}
