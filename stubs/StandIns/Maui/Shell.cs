// Stand-in for MAUI's Shell navigation, a plain one that does the navigation work the app needs:
// "//Root/A/B" clears the stack back to the ShellContent whose Route is Root and pushes a page for each longer
// prefix that is a registered route; ".." pops one page; any other route is pushed. Pages are made with the app's
// services; the last page and its BindingContext get the parameters named by their [QueryProperty] attributes.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Controls
{
    public static class Routing
    {
        internal static Dictionary<string, Type> Routes { get; } = [];

        public static void RegisterRoute(string route, Type type)
        {
            Routes[route] = type;
        }
    }

    public class ShellNavigationState(string location)
    {
        public string Location { get; } = location;

        public static implicit operator ShellNavigationState(string location) => new(location);
    }

    public class DataTemplate(Type type)
    {
        public Type Type { get; } = type;
    }

    public class ShellContent
    {
        public string Title { get; set; } = "";
        public string Route { get; set; } = "";
        public DataTemplate? ContentTemplate { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class QueryPropertyAttribute(string name, string queryId) : Attribute
    {
        public string Name { get; } = name;
        public string QueryId { get; } = queryId;
    }

    public class Shell : Page, INavigation
    {
        private readonly List<Page> _stack = [];

        public static Shell? Current => Application.Current?.MainPage as Shell;

        public IList<ShellContent> Items { get; } = [];

        public static void SetBackButtonBehavior(BindableObject page, BackButtonBehavior behavior)
        {
            page.SetValue(BackButtonBehaviorProperty, behavior);
        }

        public static readonly BindableProperty BackButtonBehaviorProperty =
            BindableProperty.Create("BackButtonBehavior", typeof(BackButtonBehavior), typeof(Shell));

        public Page CurrentPage
        {
            get
            {
                if (_stack.Count == 0)
                    _stack.Add(Create(Items[0].ContentTemplate!.Type));
                return _stack[^1];
            }
        }

        public IReadOnlyList<Page> NavigationStack => _stack;

        public INavigation Navigation => this;

        Task INavigation.PushAsync(Page page, bool animated)
        {
            Page leaving = CurrentPage;
            _stack.Add(page);
            leaving.SendDisappearing();
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task GoToAsync(ShellNavigationState state, bool animate = true)
        {
            return GoToAsync(state, animate, null);
        }

        public Task GoToAsync(ShellNavigationState state, bool animate, IDictionary<string, object>? parameters)
        {
            string location = state.Location;
            Page leaving = CurrentPage;
            if (location == "..")
            {
                if (_stack.Count > 1)
                    _stack.RemoveAt(_stack.Count - 1);
            }
            else if (location.StartsWith("//"))
            {
                string[] parts = location[2..].Split('/');
                ShellContent root = Items.FirstOrDefault(item => item.Route == parts[0]) ?? throw UnknownRoute(location);
                if (_stack[0].GetType() != root.ContentTemplate!.Type)
                {
                    _stack.Clear();
                    _stack.Add(Create(root.ContentTemplate!.Type));
                }
                _stack.RemoveRange(1, _stack.Count - 1);
                for (int i = 2; i <= parts.Length; i++)
                {
                    if (Routing.Routes.TryGetValue(string.Join('/', parts[..i]), out Type? type))
                        _stack.Add(Create(type));
                }
            }
            else
            {
                // The whole location is looked up as one route, so a query string such as "?id=1"
                // or a form such as "../other" is not parsed and throws here, unlike MAUI, which
                // parses both.
                _stack.Add(Create(Routing.Routes.TryGetValue(location, out Type? type) ? type : throw UnknownRoute(location)));
            }

            Page arriving = CurrentPage;
            if (parameters != null)
            {
                ApplyQueryProperties(arriving, parameters);
                ApplyQueryProperties(arriving.BindingContext, parameters);
            }
            if (arriving != leaving)
            {
                leaving.SendDisappearing();
                arriving.SendAppearing();
            }
            return Task.CompletedTask;
        }

        private static ArgumentException UnknownRoute(string location)
        {
            return new ArgumentException($"unable to figure out route for: {location}", "state");
        }

        private static Page Create(Type type)
        {
            return (Page)ActivatorUtilities.GetServiceOrCreateInstance(MauiApp.Current!.Services, type);
        }

        private static void ApplyQueryProperties(object? target, IDictionary<string, object> parameters)
        {
            if (target == null)
                return;
            // Only [QueryProperty] is honoured; a page or BindingContext that implements
            // IQueryAttributable gets nothing, unlike MAUI, which calls its ApplyQueryAttributes.
            // Values are set as given, with none of MAUI's unescaping or conversion.
            foreach (var query in target.GetType().GetCustomAttributes<QueryPropertyAttribute>())
            {
                if (parameters.TryGetValue(query.QueryId, out object? value))
                    target.GetType().GetProperty(query.Name)!.SetValue(target, value);
            }
        }
    }
}
