// Stand-in for Xamarin.CommunityToolkit (TouchEffect, EventToCommandBehavior, InvertedBoolConverter, toasts and their options): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit
{
    static class ToolkitNamespace { }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    static class HelpersNamespace { }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    static class ViewsNamespace { }
}

namespace Xamarin.CommunityToolkit.Effects
{
    /// <summary>Touch handling attached to a view. The host runs Command (with CommandParameter) when the view is tapped.</summary>
    public class TouchEffect
    {
        public static readonly BindableProperty IsAvailableProperty = BindableProperty.CreateAttached("IsAvailable", typeof(bool), typeof(TouchEffect), true);
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);
        public static readonly BindableProperty NativeAnimationProperty = BindableProperty.CreateAttached("NativeAnimation", typeof(bool), typeof(TouchEffect), false);
        public static readonly BindableProperty NativeAnimationColorProperty = BindableProperty.CreateAttached("NativeAnimationColor", typeof(Color), typeof(TouchEffect), Color.Default);
        public static readonly BindableProperty NativeAnimationRadiusProperty = BindableProperty.CreateAttached("NativeAnimationRadius", typeof(int), typeof(TouchEffect), -1);

        public static bool GetIsAvailable(BindableObject bindable) => (bool)bindable.GetValue(IsAvailableProperty);
        public static ICommand GetCommand(BindableObject bindable) => (ICommand)bindable.GetValue(CommandProperty);
        public static void SetCommand(BindableObject bindable, ICommand value) => bindable.SetValue(CommandProperty, value);
        public static object GetCommandParameter(BindableObject bindable) => bindable.GetValue(CommandParameterProperty);
        public static void SetNativeAnimation(BindableObject bindable, bool value) => bindable.SetValue(NativeAnimationProperty, value);
        public static Color GetNativeAnimationColor(BindableObject bindable) => (Color)bindable.GetValue(NativeAnimationColorProperty);
        public static void SetNativeAnimationColor(BindableObject bindable, Color value) => bindable.SetValue(NativeAnimationColorProperty, value);
        public static int GetNativeAnimationRadius(BindableObject bindable) => (int)bindable.GetValue(NativeAnimationRadiusProperty);
        public static void SetNativeAnimationRadius(BindableObject bindable, int value) => bindable.SetValue(NativeAnimationRadiusProperty, value);
    }
}

namespace Xamarin.CommunityToolkit.Behaviors
{
    /// <summary>Runs Command when the named event of the attached view is raised.</summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
            propertyChanged: (b, o, n) => ((EventToCommandBehavior)b).Rewire());
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior), null);
        public static readonly BindableProperty EventArgsConverterProperty = BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior), null);

        VisualElement _view;
        EventInfo _event;
        Delegate _handler;

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public IValueConverter EventArgsConverter { get => (IValueConverter)GetValue(EventArgsConverterProperty); set => SetValue(EventArgsConverterProperty, value); }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _view = bindable;
            Rewire();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unwire();
            _view = null;
            base.OnDetachingFrom(bindable);
        }

        void Unwire()
        {
            if (_event != null && _handler != null && _view != null) _event.RemoveEventHandler(_view, _handler);
            _event = null;
            _handler = null;
        }

        void Rewire()
        {
            Unwire();
            if (_view == null || string.IsNullOrWhiteSpace(EventName)) return;
            _event = _view.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: Couldn't resolve the event.", nameof(EventName));
            var invoke = _event.EventHandlerType.GetMethod("Invoke");
            var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var target = typeof(EventToCommandBehavior).GetMethod(nameof(OnTriggerHandled), BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new Expression[]
            {
                ps.Length > 0 ? Expression.Convert(ps[0], typeof(object)) : (Expression)Expression.Constant(null),
                ps.Length > 1 ? Expression.Convert(ps[1], typeof(object)) : (Expression)Expression.Constant(null),
            };
            _handler = Expression.Lambda(_event.EventHandlerType, Expression.Call(Expression.Constant(this), target, args), ps).Compile();
            _event.AddEventHandler(_view, _handler);
        }

        protected virtual void OnTriggerHandled(object sender = null, object eventArgs = null)
        {
            var parameter = CommandParameter ?? EventArgsConverter?.Convert(eventArgs, typeof(object), null, null);
            var command = Command;
            if (command?.CanExecute(parameter) ?? false) command.Execute(parameter);
        }
    }
}

namespace Xamarin.CommunityToolkit.Converters
{
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool b ? !b : throw new ArgumentException("Value is not a valid boolean", nameof(value));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value, targetType, parameter, culture);
    }
}

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class MessageOptions
    {
        public string Message { get; set; }
        public Color Foreground { get; set; } = Color.Default;
        public Font Font { get; set; } = Font.Default;
        public double Padding { get; set; }
    }

    public class ToastOptions
    {
        public MessageOptions MessageOptions { get; set; } = new MessageOptions();
        public Color BackgroundColor { get; set; } = Color.Default;
        public bool IsRtl { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromMilliseconds(3000);
        public TaskCompletionSource<bool> Result { get; } = new TaskCompletionSource<bool>();
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    /// <summary>Toasts shown by the app (there is no screen to show them on): the host reads them here.</summary>
    public static class ToastRecorder
    {
        static readonly object _lock = new object();
        static readonly List<string> _messages = new List<string>();

        /// <summary>Raised with the message of each toast, on the thread that showed it.</summary>
        public static event Action<string> Shown;

        public static IReadOnlyList<string> Messages
        {
            get { lock (_lock) return _messages.ToList(); }
        }

        public static void Clear()
        {
            lock (_lock) _messages.Clear();
        }

        internal static void Record(string message)
        {
            lock (_lock) _messages.Add(message);
            Shown?.Invoke(message);
        }
    }

    public static class VisualElementExtension
    {
        /// <summary>
        /// durationMilliseconds is ignored and the task finishes at once, whereas the toolkit's
        /// task finishes only after the toast has been dismissed.
        /// </summary>
        public static Task DisplayToastAsync(this VisualElement visualElement, string message, int durationMilliseconds = 3000)
        {
            ToastRecorder.Record(message);
            return Task.CompletedTask;
        }

        public static Task DisplayToastAsync(this VisualElement visualElement, ToastOptions toastOptions)
        {
            ToastRecorder.Record(toastOptions?.MessageOptions?.Message);
            // Result is set to true as soon as the message is recorded, while the toolkit
            // completes it only when the toast goes away, so anything awaiting Result.Task
            // continues immediately here.
            toastOptions?.Result.TrySetResult(true);
            return Task.CompletedTask;
        }
    }
}
