// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera follows its target's
// x and y within the numeric boundaries, zooms by changing the orthographic size, and pan and
// zoom by touch can be switched off.
using DG.Tweening;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum EaseType
    {
        EaseInOut,
        EaseOut,
        EaseIn,
        Linear,
    }

    public class ProCamera2D : MonoBehaviour
    {
        public Transform target;

        public void Zoom(float zoomAmount, float duration = 1f, EaseType easeType = EaseType.EaseInOut)
        {
            Camera cam = GetComponent<Camera>();
            if (cam != null)
            {
                // The easeType argument is ignored here, and the size always changes linearly,
                // unlike ProCamera2D, which applies the chosen ease.
                new ValueTweener<float>(cam, () => cam.orthographicSize, v => cam.orthographicSize = v, cam.orthographicSize + zoomAmount, duration, (a, b, t) => a + (b - a) * t);
            }
        }

        private void LateUpdate()
        {
            if (target == null)
            {
                return;
            }
            Vector3 p = target.position;
            var bounds = GetComponent<ProCamera2DNumericBoundaries>();
            if (bounds != null)
            {
                p.x = Mathf.Clamp(p.x, bounds.LeftBoundary, Mathf.Max(bounds.LeftBoundary, bounds.RightBoundary));
                p.y = Mathf.Clamp(p.y, bounds.BottomBoundary, Mathf.Max(bounds.BottomBoundary, bounds.TopBoundary));
            }
            transform.position = new Vector3(p.x, p.y, transform.position.z);
        }
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float TopBoundary;
        public float BottomBoundary;
        public float LeftBoundary;
        public float RightBoundary;
    }

    /// <summary>
    /// This stub has an empty body, so no layer moves at a parallax speed, unlike ProCamera2D's
    /// parallax extension.
    /// </summary>
    public class ProCamera2DParallax : MonoBehaviour
    {
    }

    /// <summary>
    /// Pan and zoom by touch, on while CantouchEnable; the camera follows GetCameraTarget.
    /// </summary>
    public class ProCamera2DPanAndZoom : MonoBehaviour
    {
        public bool CantouchEnable = true;

        [System.NonSerialized] Transform m_Target;

        public ProCamera2D ProCamera2D
        {
            get { return GetComponent<ProCamera2D>(); }
        }

        public Transform GetCameraTarget
        {
            get
            {
                if (m_Target == null)
                {
                    m_Target = new GameObject("CameraTarget").transform;
                    m_Target.SetParent(transform.parent, false);
                    m_Target.position = transform.position;
                    if (ProCamera2D != null)
                    {
                        ProCamera2D.target = m_Target;
                    }
                }
                return m_Target;
            }
        }
    }
}
