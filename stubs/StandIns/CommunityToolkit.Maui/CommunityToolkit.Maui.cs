// Stand-in for CommunityToolkit.Maui, a plain one: a toast writes its text to the console and keeps it in
// Toast.Shown; EventToCommandBehavior names the event and the command that a view binds.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged and registers nothing, unlike the toolkit's version, which
        /// registers its services.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public class Toast
    {
        private readonly string _text;

        private Toast(string text) => _text = text;

        public static List<string> Shown { get; } = [];

        public static Toast Make(string message) => new(message);

        /// <summary>
        /// Only writes to the console and records the text, ignoring the token; the toolkit's
        /// version shows a toast on the screen.
        /// </summary>
        public Task Show(CancellationToken token = default)
        {
            Console.WriteLine($"[toast] {_text}");
            Shown.Add(_text);
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    /// <summary>
    /// Never subscribes to EventName or runs Command, unlike the toolkit's behavior, which runs the
    /// command when the named event fires.
    /// </summary>
    public class EventToCommandBehavior : Behavior
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(EventToCommandBehavior));

        public string EventName { get; set; } = "";
        public System.Windows.Input.ICommand? Command => (System.Windows.Input.ICommand?)GetValue(CommandProperty);
    }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static System.Collections.ObjectModel.ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items) => new(items);
    }
}
