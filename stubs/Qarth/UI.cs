// Stand-in for Qarth's UI frame: panel registrations, UIMgr opening panels from their prefabs on
// the next frame (as an asynchronous load would), panel lifecycles, depend panels, the mask and
// the float message.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Qarth
{
    public enum EngineUI
    {
        FloatMessagePanel = 1,
        MsgBoxPanel,
        HighlightMaskPanel,
        GuideHandPanel,
        MaskPanel,
        ColorFadeTransition,
        RatePanel,
    }

    public enum SDKUI
    {
        AdTestPanel = 1,
        NativeBannerTestPanel,
        AdDisplayer,
        FBTestPanel,
        FBLoginPanel,
        FBLogoutPanel,
        FBPlayerInfoPanel,
        FBRankPanel,
    }

    public class UIManager
    {
        public enum EUILayer
        {
            Bot,
            Top,
        }
    }

    public static class PanelData
    {
        public static string PREFIX_PATH = "Resources/UI/Panels/{0}";
    }

    public static class PageData
    {
        public static string PREFIX_PATH = "Resources/UI/Panels/{0}";
    }

    /// <summary>
    /// Where each panel id's prefab is and on which layer it opens.
    /// </summary>
    public static class UIDataTable
    {
        public class Data
        {
            public string path;
            public bool singleton;
            public int layer;
        }

        static readonly Dictionary<object, Data> s_Data = new Dictionary<object, Data>();

        /// <summary>
        /// Panels load from the Resources folder in either mode.
        /// </summary>
        public static void SetABMode(bool mode)
        {
        }

        public static void AddPanelData<T>(T uiid, string name, string path, bool singleton = true, int layer = 0) where T : IConvertible
        {
            s_Data[uiid] = new Data { path = string.Format(PanelData.PREFIX_PATH, path), singleton = singleton, layer = layer };
        }

        public static Data Get(object uiid)
        {
            s_Data.TryGetValue(uiid, out Data data);
            return data;
        }
    }

    public class UIRoot : MonoBehaviour
    {
        public Camera uiCamera;
        public Transform panelRoot;
    }

    public class UIMgr : TMonoSingleton<UIMgr>
    {
        class PanelInfo
        {
            public object uiid;
            public object[] args;
            public Action<AbstractPanel> listener;
            public AbstractPanel panel;
            public readonly List<object> depends = new List<object>();
        }

        readonly List<PanelInfo> m_Panels = new List<PanelInfo>();
        readonly Dictionary<object, int> m_DependCount = new Dictionary<object, int>();
        UIRoot m_UIRoot;

        public UIRoot uiRoot
        {
            get
            {
                if (m_UIRoot == null)
                {
                    var root = new GameObject("UIRoot");
                    m_UIRoot = root.AddComponent<UIRoot>();
                    var cam = new GameObject("UICamera");
                    cam.transform.SetParent(root.transform, false);
                    m_UIRoot.uiCamera = cam.AddComponent<Camera>();
                    var panelRoot = new GameObject("PanelRoot", typeof(RectTransform));
                    panelRoot.transform.SetParent(root.transform, false);
                    m_UIRoot.panelRoot = panelRoot.transform;
                    foreach (string layer in Enum.GetNames(typeof(UIManager.EUILayer)))
                    {
                        new GameObject(layer, typeof(RectTransform)).transform.SetParent(panelRoot.transform, false);
                    }
                }
                return m_UIRoot;
            }
        }

        PanelInfo Find(object uiid)
        {
            return m_Panels.Find(p => p.uiid.Equals(uiid));
        }

        public void OpenPanel<T>(T uiid, params object[] args) where T : IConvertible
        {
            Open(uiid, null, args);
        }

        public void OpenTopPanel<T>(T uiid, Action<AbstractPanel> listener = null, params object[] args) where T : IConvertible
        {
            Open(uiid, listener, args);
        }

        /// <summary>
        /// The panel comes up on the next frame above the others of its layer; an open one gets
        /// the new arguments through OnPanelOpen and moves on top.
        /// </summary>
        void Open(object uiid, Action<AbstractPanel> listener, object[] args)
        {
            if (UIDataTable.Get(uiid) == null)
            {
                Log.e("Panel not registered: " + uiid);
                return;
            }
            args = args ?? new object[0];
            PanelInfo info = Find(uiid);
            if (info != null && info.panel != null)
            {
                info.panel.transform.SetAsLastSibling();
                info.panel.PanelOpen(args);
                listener?.Invoke(info.panel);
                return;
            }
            if (info == null)
            {
                info = new PanelInfo { uiid = uiid };
                m_Panels.Add(info);
            }
            info.args = args;
            info.listener = listener;
        }

        void Update()
        {
            foreach (PanelInfo info in m_Panels.ToArray())
            {
                if (info.panel == null && m_Panels.Contains(info))
                {
                    Load(info);
                }
            }
        }

        void Load(PanelInfo info)
        {
            UIDataTable.Data data = UIDataTable.Get(info.uiid);
            var prefab = Resources.Load(data.path) as GameObject;
            if (prefab == null)
            {
                Log.e("Panel prefab not found: " + data.path);
                m_Panels.Remove(info);
                return;
            }
            Transform layer = uiRoot.panelRoot.GetChild(Mathf.Clamp(data.layer, 0, uiRoot.panelRoot.childCount - 1));
            GameObject go = UnityEngine.Object.Instantiate(prefab, layer, false);
            go.name = info.uiid.ToString();
            info.panel = go.GetComponent<AbstractPanel>();
            if (info.panel == null)
            {
                Log.e("Panel prefab has no panel component: " + data.path);
                m_Panels.Remove(info);
                UnityEngine.Object.Destroy(go);
                return;
            }
            info.panel.m_UIID = info.uiid;
            info.panel.UIInit();
            info.panel.PanelOpen(info.args);
            info.panel.Open();
            info.listener?.Invoke(info.panel);
        }

        public AbstractPanel FindPanel<T>(T uiid) where T : IConvertible
        {
            PanelInfo info = Find(uiid);
            return info == null ? null : info.panel;
        }

        public void ClosePanelAsUIID<T>(T uiid) where T : IConvertible
        {
            Close(uiid);
        }

        void Close(object uiid)
        {
            PanelInfo info = Find(uiid);
            if (info == null)
            {
                return;
            }
            m_Panels.Remove(info);
            if (info.panel != null)
            {
                info.panel.Close();
                UnityEngine.Object.Destroy(info.panel.gameObject);
            }
            foreach (object dep in info.depends.ToArray())
            {
                ReleaseDepend(dep);
            }
        }

        public void ClosePanel(AbstractPanel panel)
        {
            if (panel != null && panel.m_UIID != null)
            {
                Close(panel.m_UIID);
            }
        }

        internal void AddDepend(AbstractPanel owner, object uiid)
        {
            PanelInfo info = Find(owner.m_UIID);
            if (info == null)
            {
                return;
            }
            info.depends.Add(uiid);
            m_DependCount.TryGetValue(uiid, out int count);
            m_DependCount[uiid] = count + 1;
            if (count == 0)
            {
                Open(uiid, null, new object[0]);
            }
        }

        internal void RemoveDepend(AbstractPanel owner, object uiid)
        {
            PanelInfo info = Find(owner.m_UIID);
            if (info != null && info.depends.Remove(uiid))
            {
                ReleaseDepend(uiid);
            }
        }

        void ReleaseDepend(object uiid)
        {
            m_DependCount.TryGetValue(uiid, out int count);
            m_DependCount[uiid] = Math.Max(0, count - 1);
            if (count <= 1)
            {
                Close(uiid);
            }
        }
    }

    public class AbstractPanel : MonoBehaviour
    {
        internal object m_UIID;

        internal void UIInit() { OnUIInit(); }
        internal virtual void PanelOpen(object[] args) { OnPanelOpen(args); }
        internal void Open() { OnOpen(); }

        internal void Close()
        {
            OnClose();
            BeforDestroy();
        }

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnClose()
        {
        }

        protected virtual void BeforDestroy()
        {
        }

        public void CloseSelfPanel()
        {
            TMonoSingleton<UIMgr>.S.ClosePanel(this);
        }

        /// <summary>
        /// Opens the panel (the mask) beneath this one for as long as this one stays open.
        /// </summary>
        protected void OpenDependPanel<T>(T uiid, int sortingOrder = -1, Action<AbstractPanel> listener = null) where T : IConvertible
        {
            TMonoSingleton<UIMgr>.S.AddDepend(this, uiid);
        }

        protected void CloseDependPanel<T>(T uiid) where T : IConvertible
        {
            TMonoSingleton<UIMgr>.S.RemoveDepend(this, uiid);
        }

        /// <summary>
        /// Missing art: a blank sprite carrying the name asked for.
        /// </summary>
        protected Sprite FindSprite(string spriteName)
        {
            return new Sprite(spriteName);
        }
    }

    /// <summary>
    /// A panel that shrinks away over a short tween before OnPanelHideComplete.
    /// </summary>
    public class AbstractAnimPanel : AbstractPanel
    {
        const float HIDE_TIME = 0.2f;

        bool m_Hiding;

        internal override void PanelOpen(object[] args)
        {
            m_Hiding = false;
            transform.DOKill();
            transform.localScale = Vector3.one;
            base.PanelOpen(args);
        }

        public void HideSelfWithAnim()
        {
            if (m_Hiding)
            {
                return;
            }
            m_Hiding = true;
            transform.DOScale(Vector3.one * 0.8f, HIDE_TIME).OnComplete(OnPanelHideComplete);
        }

        protected virtual void OnPanelHideComplete()
        {
        }
    }

    public class BaseLoginPanel : AbstractPanel
    {
    }

    public class MaskPanel : AbstractPanel
    {
    }

    /// <summary>
    /// Shows its message, then fades it out and closes.
    /// </summary>
    public class FloatMessagePanel : AbstractPanel
    {
        const float SHOW_TIME = 1.5f;

        [SerializeField] private Text m_MessageText;

        protected override void OnPanelOpen(params object[] args)
        {
            m_MessageText.text = args.Length > 0 ? args[0].ToString() : "";
            m_MessageText.DOKill();
            m_MessageText.color = Color.white;
            m_MessageText.DOFade(0, 0.5f).SetDelay(SHOW_TIME).OnComplete(CloseSelfPanel);
        }
    }

    public class FloatMessage : TSingleton<FloatMessage>
    {
        public void ShowMsg(string msg)
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel(EngineUI.FloatMessagePanel, null, msg);
        }
    }
}
