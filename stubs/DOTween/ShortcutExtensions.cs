// Stands in for DOTween's shortcut extensions on Transform, Image, Material and TextMeshProUGUI.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Run(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(from, endValue, t);
            });
        }

        public static Tweener DOScale(this TextMeshProUGUI target, float endValue, float duration)
        {
            var end = new Vector3(endValue, endValue, endValue);
            return Run(target, duration, () =>
            {
                Vector3 from = target.transform.localScale;
                return t => target.transform.localScale = Vector3.LerpUnclamped(from, end, t);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Run(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return t => target.localPosition = Vector3.LerpUnclamped(from, endValue, t);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Run(target, duration, () =>
            {
                float from = target.localPosition.x;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    p.x = Lerp(from, endValue, t);
                    target.localPosition = p;
                };
            });
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return Run(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t =>
                {
                    float wave = Mathf.Sin(t * vibrato * Mathf.PI);
                    if (wave < 0)
                    {
                        wave *= elasticity;
                    }
                    target.localScale = from + punch * (wave * (1 - t));
                };
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Run(target, duration, () =>
            {
                float from = target.color.a;
                return t =>
                {
                    Color c = target.color;
                    c.a = Lerp(from, endValue, t);
                    target.color = c;
                };
            });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return Run(target, duration, () =>
            {
                float from = target.fillAmount;
                return t => target.fillAmount = Lerp(from, endValue, t);
            });
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Run(target, duration, () =>
            {
                Color from = target.color;
                return t => target.color = Lerp(from, endValue, t);
            });
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return Run(target, duration, () =>
            {
                Color from = target.GetColor(property);
                return t => target.SetColor(property, Lerp(from, endValue, t));
            });
        }

        static Tweener Run(object target, float duration, Func<Action<float>> begin)
        {
            var tween = new Tweener(target, duration, begin);
            DOTween.Play(tween);
            return tween;
        }

        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        static Color Lerp(Color a, Color b, float t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
    }
}
