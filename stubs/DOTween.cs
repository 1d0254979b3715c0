// Stand-in for DOTween (DG.Tweening): DOTween.To, sequences, SetAutoKill and the DOTweenAnimation
// component's DORestart. Tweens are linear and really run over the engine's frames.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void DOSetter<T>(T value);

    public abstract class Tween
    {
        internal float elapsed, duration;
        internal bool autoKill = true;
        internal abstract void Goto(float t);
    }

    public class Tweener : Tween
    {
        readonly DOSetter<float> setter;
        readonly float from, to;
        internal Tweener(DOSetter<float> setter, float from, float to, float duration)
        {
            this.setter = setter;
            this.from = from;
            this.to = to;
            this.duration = duration;
        }
        internal override void Goto(float t) => setter(duration <= 0 ? to : from + (to - from) * Mathf.Clamp01(t / duration));
    }

    public class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();

        public Sequence Append(Tween t)
        {
            DOTween.playing.Remove(t);
            items.Add((duration, t));
            duration += t.duration;
            return this;
        }

        internal override void Goto(float t)
        {
            foreach (var (start, tween) in items)
                if (t >= start) tween.Goto(System.Math.Min(t - start, tween.duration));
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> playing = new List<Tween>();
        static bool hooked;

        static T Play<T>(T t) where T : Tween
        {
            if (!hooked) { Engine.Tick += Update; hooked = true; }
            playing.Add(t);
            return t;
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Play(new Tweener(setter, startValue, endValue, duration));
        public static Sequence Sequence() => Play(new Sequence());

        static void Update(float dt)
        {
            foreach (Tween t in playing.ToArray())
            {
                if (t.elapsed >= t.duration && t.elapsed > 0) continue;
                t.elapsed += dt;
                t.Goto(t.elapsed);
                if (t.elapsed >= t.duration && t.autoKill) playing.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }
    }

    public enum DOTweenAnimationType { Move, Scale, Fade }

    /// <summary>A tween set up in the inspector on its own object: move by, scale to or fade to.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Vector3 endValueV3;
        public float endValueFloat;
        public float duration = 1f;
        Tween tween;
        Vector3 startPosition, startScale;

        /// <summary>
        /// A Move here always goes by endValueV3 from the position of the first restart, as if
        /// DOTween's Relative option were set. Nothing plays until DORestart is called, whereas the
        /// DOTween component plays on start by default.
        /// </summary>
        public void DORestart()
        {
            if (tween == null) { startPosition = transform.localPosition; startScale = transform.localScale; }
            DOTween.playing.Remove(tween);
            var graphic = GetComponent<Graphic>();
            float startAlpha = graphic != null ? graphic.color.a : 1f;
            tween = DOTween.To(t =>
            {
                if (animationType == DOTweenAnimationType.Move) transform.localPosition = Vector3.Lerp(startPosition, startPosition + endValueV3, t);
                else if (animationType == DOTweenAnimationType.Scale) transform.localScale = Vector3.Lerp(startScale, endValueV3, t);
                else if (graphic != null) graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, startAlpha + (endValueFloat - startAlpha) * t);
            }, 0f, 1f, duration);
        }
    }
}
