// Stand-in for Xamarin.Forms.BehaviorsPack's EventToCommandBehavior: when its host raises the event
// named by EventName, it executes Command with EventArgsConverter's result, else with the value of
// the event args' property named by EventArgsPropertyPath.
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string EventName { get; set; }

        public string EventArgsPropertyPath { get; set; }

        public IValueConverter EventArgsConverter { get; set; }

        EventInfo _event;
        Delegate _handler;

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            // The behavior binds against its host's context, so {Binding} in XAML reaches the
            // page's view model.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnHostBindingContextChanged;

            _event = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}");
            _handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            _event.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnHostBindingContextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnHostBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = ((BindableObject)sender).BindingContext;
        }

        void OnEvent(object sender, EventArgs e)
        {
            object parameter = null;
            if (EventArgsConverter != null)
            {
                parameter = EventArgsConverter.Convert(e, typeof(object), null, CultureInfo.CurrentUICulture);
            }
            else if (!string.IsNullOrEmpty(EventArgsPropertyPath))
            {
                parameter = e.GetType().GetRuntimeProperty(EventArgsPropertyPath)?.GetValue(e);
            }

            if (Command != null && Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }
    }
}
