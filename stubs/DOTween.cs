// Stand-in for DOTween (DG.Tweening, DG.Tweening.Core): tweens and sequences that really run on the
// engine's frame loop, with only the calls the game makes.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutSine, OutQuad, OutBack }

    public class Tween
    {
        internal object id;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, killed, started;
        internal float delay, duration, position;
        internal TweenCallback onComplete;
        internal Action onStart;
        internal Action<float> apply;

        internal float FullDuration { get { return delay + duration; } }

        /// <summary>Moves to the given time since the start; true once complete.</summary>
        internal virtual bool Goto(float time)
        {
            position = time;
            if (time < delay) return false;
            if (!started) { started = true; if (onStart != null) onStart(); }
            float t = duration <= 0 ? 1f : Mathf.Clamp01((time - delay) / duration);
            if (apply != null) apply(Evaluate(ease, t));
            return t >= 1f;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.OutBack: return 1f + 2.70158f * (t - 1f) * (t - 1f) * (t - 1f) + 1.70158f * (t - 1f) * (t - 1f);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        List<Item> mItems = new List<Item>();

        public Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            DOTween.s_tweens.Remove(t);
            mItems.Add(new Item { at = duration, tween = t });
            duration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }
        public Sequence InsertCallback(float atPosition, TweenCallback callback) { mItems.Add(new Item { at = atPosition, callback = callback }); return this; }

        /// <summary>
        /// A delay or ease set on a sequence is ignored in this stub, while DOTween applies both to
        /// the sequence's timeline.
        /// </summary>
        internal override bool Goto(float time)
        {
            position = time;
            foreach (var item in mItems.Where(i => i.at <= time).OrderBy(i => i.at).ToList())
            {
                if (item.tween != null) item.tween.Goto(time - item.at);
                else if (!item.fired)
                {
                    item.fired = true;
                    item.callback();
                }
            }
            return time >= duration && mItems.All(i => i.at <= time);
        }
    }

    public static class DOTween
    {
        internal static List<Tween> s_tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { s_tweens.Add(t); return t; }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var t = new Tweener { duration = duration };
            float from = 0;
            t.onStart = () => from = getter().a;
            t.apply = e => { Color c = getter(); c.a = from + (endValue - from) * e; setter(c); };
            return Add(t);
        }

        public static int Kill(object targetOrId)
        {
            // Matches only ids set with SetId, while DOTween also kills a target's tweens when the
            // target is passed; the shortcuts here never record a target.
            var killed = s_tweens.Where(t => Equals(t.id, targetOrId)).ToList();
            killed.ForEach(t => { t.killed = true; s_tweens.Remove(t); });
            return killed.Count;
        }

        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in s_tweens.ToList())
            {
                if (t.killed) continue;
                if (t.Goto(t.position + (t.unscaled ? unscaledDeltaTime : deltaTime)))
                {
                    s_tweens.Remove(t);
                    if (t.onComplete != null) t.onComplete();
                }
            }
        }

        internal static void Reset() { s_tweens.Clear(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>True runs the tween on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(float duration, Func<Vector3> get, Action<Vector3, Vector3, float> set)
        {
            var t = new Tweener { duration = duration };
            Vector3 from = Vector3.zero;
            t.onStart = () => from = get();
            t.apply = e => set(from, get(), e);
            return DOTween.Add(t);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return To(duration, () => target.anchoredPosition, (from, now, e) =>
                target.anchoredPosition = new Vector2(now.x, from.y + (endValue - from.y) * e));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return To(duration, () => target.localEulerAngles, (from, now, e) =>
                target.localEulerAngles = from + (endValue - from) * e);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return To(duration, () => target.localScale, (from, now, e) =>
                target.localScale = from + (Vector3.one * endValue - from) * e);
        }

        /// <summary>
        /// Returns a Tweener with Linear ease, while DOTween's DOJump returns a Sequence.
        /// </summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return To(duration, () => target.position, (from, now, e) =>
            {
                float hop = e * numJumps % 1f;
                target.position = Vector3.Lerp(from, endValue, e) + new Vector3(0, jumpPower * 4f * hop * (1f - hop), 0);
            }).SetEase(Ease.Linear);
        }
    }
}
