// Stand-in for DOTween's shortcut extensions on transforms, graphics and sprite renderers.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return Vector3.Lerp(a, b, t); }
        static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
        static Color Lerp(Color a, Color b, float t) { return Color.Lerp(a, b, t); }

        static Tweener Vector(Component target, System.Func<Vector3> getter, System.Action<Vector3> setter, Vector3 end, float duration)
        {
            return new ValueTweener<Vector3>(target, getter, setter, end, duration, Lerp);
        }

        static Tweener Float(Component target, System.Func<float> getter, System.Action<float> setter, float end, float duration)
        {
            return new ValueTweener<float>(target, getter, setter, end, duration, Lerp);
        }

        static Tweener Colour(Component target, System.Func<Color> getter, System.Action<Color> setter, Color end, float duration)
        {
            return new ValueTweener<Color>(target, getter, setter, end, duration, Lerp);
        }

        /// <summary>
        /// The snapping flag is ignored here and in the other moves, so values are never rounded to
        /// whole numbers as in DOTween.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);
        }

        /// <summary>
        /// RotateMode is ignored: euler angles are lerped per component, so a turn may go the long
        /// way round, unlike DOTween's Fast mode.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            return new BlendableTweener(target, () => target.localPosition, v => target.localPosition = v, byValue, duration);
        }

        /// <summary>
        /// Only straight legs: pathType, pathMode and resolution are ignored, so CatmullRom does
        /// not curve as in DOTween.
        /// </summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new PathTweener(target, () => target.localPosition, v => target.localPosition = v, path, duration);
        }

        /// <summary>
        /// vibrato, randomness and fadeOut are ignored; the shake always fades.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return new ShakeTweener(target, () => target.localScale, v => target.localScale = v, strength, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Colour(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Colour(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Float(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);
        }

        /// <summary>
        /// Kills the tweens started on this component.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
