// Stand-in for DOTween (DG.Tweening): a tween reads its start value when it starts (after its delay),
// eases toward the target each frame of UnityEngine.Engine, ends exactly on it, then calls OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, OutQuad, OutCubic, OutBack }

    public class Tweener
    {
        internal static List<Tweener> all = new List<Tweener>();
        // Given whether the tween is relative, reads the start value and returns the setter of progress.
        Func<bool, Action<float>> begin;
        Action<float> apply;
        float duration, delay, time;
        Ease ease = Ease.OutQuad;
        bool relative;
        Action done;

        internal Tweener(float duration, Func<bool, Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            all.Add(this);
        }

        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener SetRelative() { relative = true; return this; }
        public Tweener SetDelay(float d) { delay = d; return this; }
        public Tweener OnComplete(Action a) { done = a; return this; }

        internal static void update(float dt)
        {
            foreach (var t in all.ToList())
                if (t.step(dt)) all.Remove(t);
        }

        bool step(float dt)
        {
            if (delay > 1e-4f)
            {
                delay -= dt;
                return false;
            }
            if (apply == null) apply = begin(relative);
            time += dt;
            bool end = time >= duration - 1e-4f;
            apply(end ? 1 : curve(time / duration));
            if (end) done?.Invoke();
            return end;
        }

        float curve(float k)
        {
            const float c = 1.70158f;
            float j = k - 1;
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.InSine: return 1 - MathF.Cos(k * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(k * MathF.PI / 2);
                case Ease.OutCubic: return 1 + j * j * j;
                case Ease.OutBack: return 1 + (c + 1) * j * j * j + c * j * j;
                default: return 1 - j * j;
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener to(float d, Func<float> get, Action<float> set, float v) =>
            new Tweener(d, relative =>
            {
                float a = get(), b = relative ? a + v : v;
                return k => set(a * (1 - k) + b * k);
            });

        public static Tweener DOMoveX(this Transform t, float v, float d) =>
            to(d, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), v);

        public static Tweener DOMoveY(this Transform t, float v, float d) =>
            to(d, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), v);

        public static Tweener DOLocalMoveX(this Transform t, float v, float d) => to(d, () => t.localPosition.x, x => t.localPosition.x = x, v);
        public static Tweener DOLocalMoveY(this Transform t, float v, float d) => to(d, () => t.localPosition.y, y => t.localPosition.y = y, v);
        public static Tweener DOScaleX(this Transform t, float v, float d) => to(d, () => t.localScale.x, x => t.localScale.x = x, v);

        /// <summary>
        /// DOScale ignores SetRelative in this stub, unlike DOTween, where a relative scale tween
        /// adds the target to the start scale; DOColor below does the same.
        /// </summary>
        public static Tweener DOScale(this Transform t, Vector3 v, float d) =>
            new Tweener(d, relative =>
            {
                Vector3 a = t.localScale;
                return k => t.localScale = a * (1 - k) + v * k;
            });

        public static Tweener DOFade(this SpriteRenderer s, float v, float d) => to(d, () => s.color.a, a => s.color.a = a, v);
        public static Tweener DOFade(this Material m, float v, float d) => to(d, () => m.color.a, a => m.color.a = a, v);
        public static Tweener DOFade(this Image i, float v, float d) => to(d, () => i.color.a, a => i.color.a = a, v);

        public static Tweener DOColor(this SpriteRenderer s, Color v, float d) =>
            new Tweener(d, relative =>
            {
                Color a = s.color;
                return k => s.color = new Color(a.r * (1 - k) + v.r * k, a.g * (1 - k) + v.g * k, a.b * (1 - k) + v.b * k, a.a * (1 - k) + v.a * k);
            });
    }
}
