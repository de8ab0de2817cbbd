/*
 * Wraps the scene's ProCamera2D rig as a plain singleton that bounds, moves and zooms the camera
 * and gates touch input. InitCameraCtrl must run first to fetch the components from GameCtrl's
 * scene camera. FitWithAndHeightLimit must run before any position call, because it is the only
 * place the camera target is set. Touch gating goes through WaitForEnable. A forced
 * DoMoveCameraPosition sets it, which makes later ActiveCamera and CantouchCamera calls do
 * nothing. DoNormalHotelView clears it and re-enables touch after a delay.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Qarth;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace SydaTia.Game
{
    public class CameraController : TSingleton<CameraController>
    {
        Camera m_Camera;
        ProCamera2D m_2DCamera;
        ProCamera2DPanAndZoom m_2DPanAndZoom;
        ProCamera2DNumericBoundaries m_2DNumericBoundaries;
        ProCamera2DParallax m_2DParallax;

        /// <summary>
        /// Set only by FitWithAndHeightLimit, and null until then.
        /// </summary>
        private Transform m_CameraTarget;
        /// <summary>
        /// Per-star boundary sets, read as (top, right, bottom, left) by SetCameraPosByStar.
        /// </summary>
        [HideInInspector]
        public List<Vector4> m_Frame;

        private int TouchTimer = -1;
        private int ZoomTimer = -1;
        private bool WaitForEnable;
        public Camera Camera
        {
            get
            {
                return m_Camera;
            }
        }

        /// <summary>
        /// Six entries, for star values 0 to 5; the last two are equal.
        /// </summary>
        public CameraController()
        {
            List<Vector4> data = new List<Vector4>();
            data.Add(new Vector4(750, 1334, 0, 0));
            data.Add(new Vector4(800, 1500, 0, 0));
            data.Add(new Vector4(900, 1500, 0, 0));
            data.Add(new Vector4(900, 1620, 0, 0));
            data.Add(new Vector4(1100, 1650, 0, 0));
            data.Add(new Vector4(1100, 1650, 0, 0));
            m_Frame = data;
        }

        public void InitCameraCtrl()
        {

            m_2DCamera = TMonoSingleton<GameCtrl>.S.m_SenceCamera.GetComponent<ProCamera2D>();
            // If the ProCamera2D is missing, it logs and returns, leaving every component field
            // null. ActiveCamera and CantouchCamera check for that and do nothing.
            if (m_2DCamera== null)
            {
                Log.e("2DCamera Is Null!");
                return;
            }
            m_2DPanAndZoom = m_2DCamera.GetComponent<ProCamera2DPanAndZoom>();
            m_2DNumericBoundaries = m_2DCamera.GetComponent<ProCamera2DNumericBoundaries>();
            m_2DParallax = m_2DCamera.GetComponent<ProCamera2DParallax>();
            m_Camera = m_2DCamera.GetComponent<Camera>();
        }

        private ProCamera2D LoadCameraRoot()
        {
            // Loads the CameraCtrl prefab synchronously and returns null if it isn't found.
            // Otherwise it instantiates the prefab and returns the first ProCamera2D among its
            // children.
            var prefab = ResLoader.Allocate("CameraLoad").LoadSync("CameraCtrl") as GameObject;
            if (prefab == null)
            {
                return null;
            }
            return Object.Instantiate(prefab).GetComponentInChildren<ProCamera2D>();
        }

        public void FitWithAndHeightLimit(float top = 750, float right = 1334, float bottom = 0, float left = 0)
        {

            m_CameraTarget = m_2DPanAndZoom.GetCameraTarget;



            // x is fixed at 750 and y is half the top bound, so top 900 puts the target at (750,
            // 450).
            m_CameraTarget.position = new Vector3(750, top / 2, m_CameraTarget.transform.position.z);

            // Sets all four numeric boundaries straight from the arguments, in the order given.
            m_2DNumericBoundaries.TopBoundary = top;
            m_2DNumericBoundaries.BottomBoundary = bottom;
            m_2DNumericBoundaries.LeftBoundary = left;
            m_2DNumericBoundaries.RightBoundary = right;
        }

        public void SetCameraPosition(Vector2 pos)
        {

            // Keeps the target's current z, so only x and y change.
            m_CameraTarget.transform.position = new Vector3(pos.x, pos.y, m_CameraTarget.transform.position.z);
        }

        public void DoMoveCameraPosition(Vector2 pos, float time = 0.8f, float Size = 200, bool Force = false)
        {
            // Both calls write CantouchEnable, so the net result is touch off. If WaitForEnable is
            // already set, both are skipped.
            ActiveCamera(true);
            CantouchCamera(false);
            // Set after the gating calls, so a forced move still turns touch off first and then
            // holds that state until DoNormalHotelView.
            WaitForEnable = Force;
            // Zoom gets the difference from the current orthographic size: Size 200 against 150
            // gives 50. It lasts time + 0.1 seconds, which is 0.9 by default.
            m_2DPanAndZoom.ProCamera2D.Zoom(Size - m_Camera.orthographicSize, time + 0.1f, EaseType.EaseInOut);
            m_CameraTarget.transform.DOMove(new Vector3(pos.x, pos.y, m_CameraTarget.transform.position.z), time)
                .OnComplete(() =>
                {
                    if (WaitForEnable)
                    {
                        return;
                    }
                });
        }

        public void DoBigHotelView()
        {
        }

        public void DoNormalHotelView()
        {
            // Clears the lock first so the delayed CantouchCamera(true) is not skipped. The 0.8
            // delay matches the default move time.
            WaitForEnable = false;
            TMonoSingleton<Timer>.S.Post2Scale((_) => {
                CantouchCamera(true);
            }, 0.8f);
        }

        /// <summary>
        /// 控制相机
        /// </summary>
        /// <param name="IsActive">是否可操作</param>
        public void ActiveCamera(bool IsActive)
        {
            // Does nothing while a forced move holds WaitForEnable.
            if(WaitForEnable)
            {
                return;
            }
            
            if (m_2DPanAndZoom == null)
            {
                return;
            }
            m_2DPanAndZoom.CantouchEnable = IsActive;
        }

        /// <summary>
        /// 锁定触控滑动
        /// </summary>
        /// <param name="IsActive">是否可操作</param>
        public void CantouchCamera(bool IsActive)
        {
            if (WaitForEnable)
            {
                return;
            }
            if (m_2DPanAndZoom == null)
            {
                return;
            }
            m_2DPanAndZoom.CantouchEnable = IsActive;
        }

        /// <summary>
        /// 根据星级改变相机
        /// </summary>
        public void SetCameraPosByStar(int stars)
        {
            // stars 2 gives top 900, right 1500, bottom 0, left 0. stars must be 0 to 5, or the
            // list index throws.
            FitWithAndHeightLimit(m_Frame[stars].x, m_Frame[stars].y, m_Frame[stars].z, m_Frame[stars].w);
        }

        /// <summary>
        /// 职业展示界面Height上限设定(无比例)
        /// </summary>
        /// <param name="type"></param>
        public void FitHeightLimit(int type)
        {
            // Only the top boundary changes; types outside 0 to 3 leave it as it is.
            switch (type)
            {
                case 0:
                    m_2DNumericBoundaries.TopBoundary = 18.25f;
                    break;
                case 1:
                    m_2DNumericBoundaries.TopBoundary = 20.9f;
                    break;
                case 2:
                    m_2DNumericBoundaries.TopBoundary = 20.9f;
                    break;
                case 3:
                    m_2DNumericBoundaries.TopBoundary = 20.9f;
                    break;
            }
        }
    }
}
