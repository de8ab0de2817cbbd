/*
 * One cell of the street map, tied to a street id set in the editor. InitMyStreet is run by the
 * map panel on each open. It works out the cell's state from the street table, the saved unlock
 * flags and, for street 4, a time check, then draws the icon and the lock overlay. The state named
 * Locked is the one that lets the street be entered, and UnLock is the greyed-out one. Clicking
 * the cell first hides every cell's enter button through the panel and then shows its own. The
 * enter button switches street, and the unlock button either unlocks a ready street or explains
 * why it cannot.
 */
using System;
using DG.Tweening;
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    using static Qarth.DataClassHandler<GameData>;

    public class ChooseArea : MonoBehaviour
    {
        [SerializeField] Image m_LockImage;
        [SerializeField] Button m_ChooseButton;
        [SerializeField] Button m_UnlockBtn;
        [SerializeField] Button m_EnterBtn;
        [SerializeField] Image m_IconImg;
        [SerializeField] Text m_NameText;
        public Action m_CLosePanelOption;
        [SerializeField] int m_StreetID;

        [SerializeField] Text m_EnterLan;

        Image Tips;
        Text KaiFang;

        int Tipsid;
        TDStreet m_Street;
        StreetState m_StreetState;
        ChooseMapPanel m_panel;

        private void OnEnable()
        {
            // Listeners are added on every enable and all removed on disable, so repeated enable
            // and disable cycles do not stack handlers.
            m_ChooseButton.onClick.AddListener(() =>
            {
                // All enter buttons on the map are hidden first, including this one, and then this
                // one is shown, so at most one enter button is visible.
                m_panel.CheckEnterBnt();
                m_EnterBtn.gameObject.SetActive(true);
            });
            m_UnlockBtn.onClick.AddListener(OnUnlockBtnClick);
            m_EnterBtn.onClick.AddListener(OnChooseButtonClick);
        }

        private void OnDisable()
        {
            m_ChooseButton.onClick.RemoveAllListeners();
            m_UnlockBtn.onClick.RemoveAllListeners();
            m_EnterBtn.onClick.RemoveAllListeners();
        }
        /// <summary>
        /// 收班bnt
        /// </summary>
        public void CloseEnterBtn()
        {
            if (m_EnterBtn.gameObject.activeSelf)
            {
                m_EnterBtn.gameObject.SetActive(false);
            }
        }
        public void InitMyStreet(ResLoader resLoader, ChooseMapPanel panel)
        {
            m_Street = TDStreetTable.GetData(m_StreetID);
            // This is only the default state. The checks below overwrite it in order, so the last
            // check that applies decides the state. For street 4 the time-window branch always
            // decides.
            m_StreetState = StreetState.UnLock;
            m_panel = panel;

            if(m_StreetID== 4)
            {
                // Only street 4's cell reads a bubble image from its first child and a status text
                // from its fifth child. ShowBubble and KaiFang are therefore only reached for that
                // street.
                Tips = transform.GetChild(0).GetComponent<Image>();
                Tips.gameObject.SetActive(false);
                KaiFang = transform.GetChild(4).GetComponent<Text>();
            }
            if (m_StreetID == 1)
            {
                m_StreetState = StreetState.Locked;
            }
            // Unlock flags are indexed from zero, so street N reads entry N-1. The requirement is
            // a comma-separated pair whose two numbers are multiplied into a cell id. For example,
            // "2,4" checks cell 8.
            if (m_Street != null && m_Street.requirement != "" && !data.m_StreetIsUnlockList[m_StreetID - 1])
            {
                int i = int.Parse(m_Street.requirement.Split(',')[0]);
                int j = int.Parse(m_Street.requirement.Split(',')[1]);
                // Only streets up to 4 can become CanUnlock here. For higher ids with an unmet
                // requirement, the earlier state stays.
                if (m_StreetID <= 4)
                {
                    if (data.m_Seven_BoothData.GetSeven_Cell_Data(i * j).unlock)
                    {
                        m_StreetState = StreetState.CanUnlock;
                    }
                    else
                    {
                        m_StreetState = StreetState.UnLock;
                    }
                }
            }
            // A saved unlock makes the street enterable whatever the requirement check above
            // found.
            if (data.GetStreetUnlockById(m_StreetID - 1))
            {
                m_StreetState = StreetState.Locked;
            }
            if(m_StreetID == 4)
            {
                // Street 4 is enterable only while the time check passes and cell 4 of the booth
                // data is unlocked. Otherwise it is marked closed and greyed, even if it was saved
                // as unlocked.
                if(WebTimeCtrl.S.CheckIs20_22() && data.m_Seven_BoothData.GetSeven_Cell_Data(4).unlock)
                {
                    KaiFang.text = TDLanguageTable.Get("UI_ChooseArea_open");
                    m_StreetState = StreetState.Locked;
                }
                else
                {
                    KaiFang.text = TDLanguageTable.Get("UI_ChooseArea_close");
                    m_StreetState = StreetState.UnLock;
                }
            }
            m_EnterBtn.gameObject.SetActive(false);
            // The sprite name is built from the id and the state. For example, street 2 in UnLock
            // gives "dt-2-hui", and in any other state "dt-2-liang".
            m_IconImg.sprite = resLoader.FindSprite("Atlas_ChooseMapPanelSpritesData", "dt-" + m_StreetID + "-" + ((m_StreetState == StreetState.UnLock) ? "hui" : "liang"));
            m_IconImg.SetNativeSize();
            m_NameText.text = TDLanguageTable.Get("StreetName_" + m_StreetID);
            
            UpdateMyUI();
            
            m_EnterLan.text = TDLanguageTable.Get("UI_Btn_Enter");
        }

        void OnChooseButtonClick()
        {
            if (m_StreetState == StreetState.Locked)
            {
                // The current street is compared as StreetType + 1. When they match, the player is
                // already on this street, so the panel just closes without switching.
                if (m_StreetID == GameCtrl.S.StreetType + 1)
                {
                    m_CLosePanelOption();
                    return;
                }
                if (m_StreetID == 1)
                {
                    GameCtrl.S.ChangeStreet(StreetType.XiLieWu);
                }
                if (m_StreetID == 2)
                {
                    GameCtrl.S.ChangeStreet(StreetType.DuCaoYing);
                }
                if (m_StreetID == 3)
                {
                    GameCtrl.S.ChangeStreet(StreetType.BianQueCun);
                }
                if(m_StreetID == 4)
                {
                    // Street 4 never reaches CanUnlock, so entering it is where its unlock and
                    // first-visit time are recorded, and only the first time.
                    if(!data.GetStreetUnlockById(m_StreetID-1))
                    {
                        data.UnlockStreetById(m_StreetID - 1);
                        data.GetToNewStreetCheckTime(m_StreetID - 1);
                    }
                    GameCtrl.S.ChangeStreet(StreetType.Hospital);
                }
                m_CLosePanelOption();
            }
        }

        void OnUnlockBtnClick()
        {
            // A successful unlock sets the state to Locked, so the UnLock branch below does not
            // also run on the same click. The overlay and buttons are updated directly here rather
            // than through UpdateMyUI.
            if (m_StreetState == StreetState.CanUnlock)
            {
                m_ChooseButton.interactable = true;
                m_StreetState = StreetState.Locked;
                m_LockImage.gameObject.SetActive(false);
                data.UnlockStreetById(m_StreetID - 1);
                data.GetToNewStreetCheckTime(m_StreetID - 1);
            }
            if (m_StreetState == StreetState.UnLock)
            {
                if(m_StreetID == 4)
                {
                    // For street 4, a message naming the required street appears while the time
                    // check passes but cell 4 is still locked. Outside that window, or once cell 4
                    // is unlocked, the bubble appears instead.
                    if (WebTimeCtrl.S.CheckIs20_22() && !data.m_Seven_BoothData.GetSeven_Cell_Data(4).unlock)
                    {
                        FloatMessage.S.ShowMsg(string.Format(TDLanguageTable.Get("UI_ChooseArea_Msg"), TDLanguageTable.Get("StreetName_" + int.Parse(m_Street.requirement.Split(',')[0])), 4));
                    }
                    else
                    {
                        ShowBubble();
                    }
                }
                else
                {
                    FloatMessage.S.ShowMsg(string.Format(TDLanguageTable.Get("UI_ChooseArea_Msg"), TDLanguageTable.Get("StreetName_" + int.Parse(m_Street.requirement.Split(',')[0])), 8));
                }
            }
            // Every unlock click hides all enter buttons, this cell's included.
            m_panel.CheckEnterBnt();
        }

        /// <summary>
        /// Maps the state to the lock overlay and the button states. In Locked the unlock button's
        /// interactable flag is not touched and keeps its earlier value.
        /// </summary>
        void UpdateMyUI()
        {
            switch (m_StreetState)
            {
                case StreetState.UnLock:
                    m_LockImage.gameObject.SetActive(true);
                    m_LockImage.sprite = GameplayMgr.S.m_SpriteRes.FindSprite("Atlas_ChooseMapPanelSpritesData", "dt-lock-2");
                    m_UnlockBtn.interactable = true;
                    m_ChooseButton.interactable = false;
                    break;
                case StreetState.CanUnlock:
                    m_LockImage.gameObject.SetActive(true);
                    m_LockImage.sprite = GameplayMgr.S.m_SpriteRes.FindSprite("Atlas_ChooseMapPanelSpritesData", "dt-lock-1");
                    m_ChooseButton.interactable = false;
                    m_UnlockBtn.interactable = true;
                    break;
                case StreetState.Locked:
                    m_LockImage.gameObject.SetActive(false);
                    m_ChooseButton.interactable = true;
                    m_ChooseButton.image.sprite = GameplayMgr.S.m_SpriteRes.FindSprite("Atlas_ChooseMapPanelSpritesData", $"dt-{m_StreetID}-" + "liang");
                    break;

            }
        }

        /// <summary>
        /// Taps are ignored while the bubble is visible, so the animation is not restarted.
        /// Otherwise the bubble scales up over 0.2 s, and a timer scales it to zero after 1 s and
        /// hides it. Because it ends at scale zero, the next show grows from zero again.
        /// </summary>
        void ShowBubble()
        {
            if (Tips.gameObject.activeSelf)
            {
                return;
            }
            Tips.gameObject.SetActive(true);
            Tips.rectTransform.DOScale(1f,0.2f);

            Tipsid = Timer.S.MyPost2Scale((a) =>
            {
                Tips.rectTransform.DOScale(0f, 0.2f).OnComplete(() =>
                {
                    Tips.gameObject.SetActive(false);
                });
            }, 1f);
        }
    }
}
