// Stand-in for Xamarin.Forms (Animation, Easing, IAnimatable, ViewExtensions, AnimationExtensions): animations set their final value at once; written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface IAnimatable
    {
        void BatchBegin();
        void BatchCommit();
    }

    public class Easing
    {
        readonly Func<double, double> _f;
        public Easing(Func<double, double> easingFunc) => _f = easingFunc ?? throw new ArgumentNullException(nameof(easingFunc));
        public double Ease(double v) => _f(v);

        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI * 0.5));
        public static readonly Easing SinIn = new Easing(x => 1.0 - Math.Cos(x * Math.PI * 0.5));
        public static readonly Easing CubicIn = new Easing(x => x * x * x);

        public static implicit operator Easing(Func<double, double> func) => new Easing(func);
    }

    /// <summary>An animation that jumps to its end: Commit runs each step's callback with its final value.</summary>
    public class Animation : IEnumerable<Animation>
    {
        readonly Action<double> _step;
        readonly double _start, _end;
        readonly Action _finished;
        readonly List<(double begin, double finish, Animation animation)> _children = new List<(double, double, Animation)>();

        public Animation() { }

        public Animation(Action<double> callback, double start = 0.0, double end = 1.0, Easing easing = null, Action finished = null)
        {
            _step = callback;
            _start = start;
            _end = end;
            _finished = finished;
        }

        public void Add(double beginAt, double finishAt, Animation animation)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            _children.Add((beginAt, finishAt, animation));
        }

        public Animation Insert(double beginAt, double finishAt, Animation animation)
        {
            Add(beginAt, finishAt, animation);
            return this;
        }

        internal void RunToEnd()
        {
            foreach (var c in _children.OrderBy(c => c.finish))
                c.animation.RunToEnd();
            _step?.Invoke(_end);
            _finished?.Invoke();
        }

        /// <summary>
        /// Commit ignores rate, length, easing and repeat: it runs every step at once with its end
        /// value, then calls finished with that value and false. Xamarin.Forms steps the callbacks
        /// over length milliseconds on a timer.
        /// </summary>
        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            RunToEnd();
            finished?.Invoke(_end, false);
        }

        public IEnumerator<Animation> GetEnumerator() => _children.Select(c => c.animation).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class AnimationExtensions
    {
        public static void Animate(this IAnimatable self, string name, Animation animation, uint rate = 16, uint length = 250,
            Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
            => animation.Commit(self, name, rate, length, easing, finished, repeat);

        public static void Animate(this IAnimatable self, string name, Action<double> callback, double start, double end,
            uint rate = 16, uint length = 250, Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            callback?.Invoke(end);
            finished?.Invoke(end, false);
        }

        public static void Animate(this IAnimatable self, string name, Action<double> callback, uint rate = 16, uint length = 250,
            Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
            => Animate(self, name, callback, 0, 1, rate, length, easing, finished, repeat);
    }

    public static class ViewExtensions
    {
        static readonly Task<bool> Done = Task.FromResult(false);

        public static void CancelAnimations(this VisualElement view) { }

        /// <summary>
        /// These set the final value at once and return an already completed false task;
        /// Xamarin.Forms animates over length milliseconds and completes with true only when the
        /// animation is canceled.
        /// </summary>
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            view.Opacity = opacity;
            return Done;
        }

        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
        {
            view.TranslationX = x;
            view.TranslationY = y;
            return Done;
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.Scale = scale;
            return Done;
        }

        public static Task<bool> ScaleXTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.ScaleX = scale;
            return Done;
        }

        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.Rotation = rotation;
            return Done;
        }
    }
}
