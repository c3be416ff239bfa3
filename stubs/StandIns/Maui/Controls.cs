// Stand-in for MAUI's controls (Microsoft.Maui.Controls), a plain one: it renders nothing. A bindable object is a
// value store; pages raise Appearing and Disappearing as the Shell stand-in shows and hides them; DisplayAlert writes
// "[alert] title: message" to the console, which is its screen, and keeps it in Page.Alerts for tests.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui
{
    public interface IElementHandler
    {
        object? PlatformView { get; }
    }
}

namespace Microsoft.Maui.Controls
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public class BindableProperty
    {
        private BindableProperty(string propertyName, object? defaultValue)
        {
            PropertyName = propertyName;
            DefaultValue = defaultValue;
        }

        public string PropertyName { get; }
        public object? DefaultValue { get; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType,
            object? defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay)
        {
            // The stub keeps only the name and the default value and drops the types and the
            // binding mode, which MAUI keeps.
            return new BindableProperty(propertyName, defaultValue);
        }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        private readonly Dictionary<BindableProperty, object?> _values = [];
        private readonly Dictionary<BindableProperty, string> _bindings = [];

        public event PropertyChangedEventHandler? PropertyChanged;

        public object? BindingContext { get; set; }

        public object? GetValue(BindableProperty property)
        {
            // A bound property is read from the BindingContext by reflection on every call, and
            // its path must be a single property name. MAUI instead pushes source changes to the
            // target and also accepts dotted paths.
            if (_bindings.TryGetValue(property, out string? path) && BindingContext != null)
                return BindingContext.GetType().GetProperty(path)?.GetValue(BindingContext);
            return _values.TryGetValue(property, out object? value) ? value : property.DefaultValue;
        }

        // Binds the property to a property of the BindingContext, by its name
        public void SetBinding(BindableProperty property, string path)
        {
            _bindings[property] = path;
        }

        public void SetValue(BindableProperty property, object? value)
        {
            // PropertyChanged is raised even when the same value is set again, whereas MAUI raises
            // nothing for an unchanged value.
            _values[property] = value;
            OnPropertyChanged(property.PropertyName);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class Element : BindableObject
    {
        public IElementHandler? Handler { get; set; }

        // Page content is not inflated here, so no element is found by its x:Name
        public object? FindByName(string name)
        {
            return null;
        }

        protected virtual void OnHandlerChanged() { }
    }

    public interface IValueConverter
    {
        object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture);
        object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture);
    }

    public class Behavior : BindableObject { }

    public class BackButtonBehavior : Behavior
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(BackButtonBehavior));

        public ICommand? Command => (ICommand?)GetValue(CommandProperty);
    }

    public class VisualElement : Element
    {
        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);

        public double Opacity { get; set; } = 1;
        public bool IsEnabled => (bool)GetValue(IsEnabledProperty)!;
        public IList<Behavior> Behaviors { get; } = [];

        public Task<bool> FadeTo(double opacity, uint length = 250, object? easing = null)
        {
            // Opacity jumps at once, and the length and easing are ignored, unlike MAUI, which
            // animates over the given time.
            Opacity = opacity;
            return Task.FromResult(true);
        }
    }

    public class View : VisualElement { }

    public class ContentView : View
    {
        public View? Content { get; set; }
    }

    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));

        public string? Text => (string?)GetValue(TextProperty);
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button));

        public string? Text
        {
            get => (string?)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand? Command => (ICommand?)GetValue(CommandProperty);
        public Color? TextColor => (Color?)GetValue(TextColorProperty);
    }

    public class Slider : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(Slider), 0d);

        public double Value => (double)GetValue(ValueProperty)!;
    }

    public class ImageButton : View { }
    public class Entry : View { }
    public class Switch : View
    {
        public bool IsToggled { get; set; }
    }
    public class CollectionView : View { }

    public class ScrollView : View
    {
        public View? Content { get; set; }
    }

    public class VerticalStackLayout : View
    {
        public IList<View> Children { get; } = [];
    }

    public abstract class ImageSource
    {
        /// <summary>
        /// Every string becomes a file source here, whereas MAUI turns an absolute non-file URI
        /// into a UriImageSource.
        /// </summary>
        public static implicit operator ImageSource(string file) => new FileImageSource { File = file };
    }

    public class FileImageSource : ImageSource
    {
        public string File { get; set; } = "";

        public override string ToString() => $"File: {File}";
    }

    public interface INavigation
    {
        Task PushAsync(Page page, bool animated);
    }

    public class Page : VisualElement
    {
        public static List<string> Alerts { get; } = [];

        public event EventHandler? Appearing;
        public event EventHandler? Disappearing;

        public string Title { get; set; } = "";

        internal void SendAppearing()
        {
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        internal void SendDisappearing()
        {
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }

        // The phone's back key: when the page does not handle it, the Shell that shows the page goes back one page
        public bool SendBackButtonPressed()
        {
            Shell? shell = Shell.Current?.NavigationStack.Contains(this) == true ? Shell.Current : null;
            if (OnBackButtonPressed())
                return true;
            shell?.GoToAsync("..");
            return false;
        }

        protected virtual bool OnBackButtonPressed()
        {
            return false;
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            Show(title, message);
            return Task.CompletedTask;
        }

        // A two-button alert answers the cancel button
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            Show(title, message);
            return Task.FromResult(false);
        }

        private static void Show(string title, string message)
        {
            Console.WriteLine($"[alert] {title}: {message}");
            Alerts.Add($"{title}: {message}");
        }
    }

    public class ContentPage : Page
    {
        public View? Content { get; set; }
    }

    public class Command : ICommand
    {
        private readonly Action<object?> _execute;

        public Command(Action execute) : this(_ => execute()) { }

        public Command(Action<object?> execute)
        {
            _execute = execute;
        }

        public event EventHandler? CanExecuteChanged;

        /// <summary>
        /// In this stub every command can always run, because there is no can-execute delegate as
        /// MAUI's Command accepts.
        /// </summary>
        public bool CanExecute(object? parameter) => true;

        public void Execute(object? parameter) => _execute(parameter);

        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class Command<T>(Action<T> execute) : Command(parameter => execute((T)parameter!));
}

namespace Microsoft.Maui.Controls.Xaml
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XamlFilePathAttribute(string filePath = "") : Attribute;
}

namespace Microsoft.Maui.Controls.Shapes
{
    public abstract class Shape : View { }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration
{
    public sealed class Tizen { }
}

namespace Microsoft.Maui.Primitives
{
    public enum LayoutAlignment { Start, Center, End, Fill }
}
