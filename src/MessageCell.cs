/*
 * Holds the content of one popup message: text, an optional image name, a click callback, layout
 * positions and a close action. Setters return the same instance, so a message is built by
 * chaining calls and then sent with PostMsg. PostMsg passes this instance as the popup panel's
 * open argument, and the panel reads the values through the read-only properties.
 */
using System;
using Qarth;

namespace SydaTia.Game
{
    public class MessageCell
    {
        protected string m_lable;
        protected string m_ImgName;
        protected BerthType m_TextLablePos;
        protected BerthType m_ImgPos;
        protected BerthType m_ButtonPos;
        protected Action m_CallBack;
        /// <summary>
        /// 是否要在没有LAbel 的情况下显示图片
        /// </summary>
        protected bool m_IsForceShowImg;
        /// <summary>
        /// Public field, and both OnMsgPanelClosed and AppendCallBack assign it rather than add to
        /// it, so only the last action set remains.
        /// </summary>
        public Action appendCallBack;//添加回调方法

        /// <summary>
        /// lable 字段
        /// </summary>
        public string lable { get { return m_lable; } }
        public string imgName { get { return m_ImgName; } }
        public Action callBack { get { return m_CallBack; } }
        public BerthType textLablePos { get { return m_TextLablePos; } }
        public BerthType imgPosType { get { return m_ImgPos; } }
        public BerthType buttonType { get { return m_ButtonPos; } }
        public bool isForceShowImg { get { return m_IsForceShowImg; } }

        /// <summary>
        /// The layout positions are not set here, so they keep BerthType's default value until
        /// UpdateItemPostionInfo is called; that method's default arguments apply only when it is
        /// called.
        /// </summary>
        public MessageCell(string msg, string imgName = "", Action callBall = null)
        {
            m_lable = msg;
            m_ImgName = imgName;
            m_CallBack = callBall;
        }
        /// <summary>
        /// 可以重置 显示的 内容
        /// </summary>
        /// <param name="des"></param>
        public MessageCell ResetLable(string des)
        {
            m_lable = des;
            return this;
        }
        /// <summary>
        /// 改变排序 默认是 ，文字在 中间 ， 图片在 上面 ，按钮在按钮 传枚举 位置 在 top left bottom right 中间 
        /// </summary>
        /// <param name="textPos"></param>
        /// <param name="imgPos"></param>
        /// <param name="buttonPos"></param>
        public MessageCell UpdateItemPostionInfo(BerthType textPos = BerthType.Center, BerthType imgPos = BerthType.Top, BerthType buttonPos = BerthType.Bottom)
        {
            m_TextLablePos = textPos;
            m_ImgPos = imgPos;
            m_ButtonPos = buttonPos;
            return this;
        }
        public void PostMsg()
        {
            // The panel receives this same instance rather than separate values, so call it after
            // the chained setters.
            UIMgr.S.OpenPanel(UIID.PopupPanel, this);
        }
        /// <summary>
        /// Same effect as AppendCallBack: it replaces any earlier action.
        /// </summary>
        public MessageCell OnMsgPanelClosed(Action action)
        {
            appendCallBack = action;
            return this;
        }
        public MessageCell SetForceShowImg(bool isForeceShow)
        {
            m_IsForceShowImg = isForeceShow;
            return this;
        }
        public MessageCell AppendCallBack(Action callBack)
        {
            appendCallBack = callBack;
            return this;
        }
        /// <summary>
        /// Static shorthand for the constructor, so a message can be built in one chain, e.g.
        /// MessageCell.Builder(msg).UpdateItemPostionInfo().PostMsg().
        /// </summary>
        public static MessageCell Builder(string msg, string imgName = "", Action callBack = null)
        {
            return new MessageCell(msg, imgName, callBack);
        }
    }
}
