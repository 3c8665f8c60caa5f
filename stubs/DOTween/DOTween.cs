// Stand-in for the DOTween asset (DG.Tweening): only ToAlpha with SetLoops/SetEase, advanced once a frame
// by the host loop in scaled time. Written from its callers in src/, not the asset itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear }
    public enum LoopType { Restart, Yoyo }

    public class Tweener
    {
        readonly Func<Color> getter;
        readonly Action<Color> setter;
        readonly float endAlpha, duration;
        float startAlpha, elapsed;
        int loops = 1, loopsDone;
        LoopType loopType = LoopType.Restart;
        internal bool complete;

        internal Tweener(Func<Color> getter, Action<Color> setter, float endAlpha, float duration)
        {
            this.getter = getter; this.setter = setter; this.endAlpha = endAlpha; this.duration = duration;
            startAlpha = getter().a;
        }

        /// <summary>loops -1 repeats for ever.</summary>
        public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tweener SetLoops(int loops) { this.loops = loops; return this; }
        /// <summary>
        /// The stub ignores its argument, so every tween here changes alpha linearly. DOTween
        /// applies the chosen ease and, without SetEase, eases with OutQuad.
        /// </summary>
        public Tweener SetEase(Ease ease) => this;

        internal void Advance(float dt)
        {
            elapsed += dt;
            while (!complete && elapsed >= duration)
            {
                elapsed -= duration;
                loopsDone++;
                complete = loops >= 0 && loopsDone >= loops;
                if (complete) { Apply(Forward(loopsDone - 1) ? 1f : 0f); return; }
            }
            float t = duration > 0 ? elapsed / duration : 1f;
            Apply(Forward(loopsDone) ? t : 1f - t);
        }

        bool Forward(int loop) => loopType == LoopType.Restart || loop % 2 == 0;

        void Apply(float t)
        {
            Color c = getter();
            c.a = startAlpha + (endAlpha - startAlpha) * t;
            setter(c);
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static bool hooked;

        public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            if (!hooked) { HostLoop.OnFrame += Update; hooked = true; }
            var t = new Tweener(getter, setter, endValue, duration);
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (Tweener t in tweens.ToArray()) t.Advance(Time.deltaTime);
            tweens.RemoveAll(t => t.complete);
        }
    }
}
