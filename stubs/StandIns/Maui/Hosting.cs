// Stand-in for MAUI's hosting (Microsoft.Maui.Hosting): the builder holds the app's services; UseMauiApp<T>
// registers the app; ConfigureFonts is a no-op, as there is nothing to render. MauiApp.Current is the app last built.
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui.Hosting
{
    public class MauiAppBuilder
    {
        public IServiceCollection Services { get; } = new ServiceCollection();

        public MauiAppBuilder UseMauiApp<TApp>() where TApp : class, IApplication
        {
            Services.AddSingleton<IApplication, TApp>();
            return this;
        }

        public MauiAppBuilder ConfigureFonts(Action<IFontCollection> configureDelegate)
        {
            return this;
        }

        public MauiApp Build()
        {
            return MauiApp.Current = new MauiApp(Services.BuildServiceProvider());
        }
    }

    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string? alias = null);
    }

    public class MauiApp(IServiceProvider services)
    {
        internal static MauiApp? Current { get; set; }

        public IServiceProvider Services { get; } = services;

        public static MauiAppBuilder CreateBuilder()
        {
            return new MauiAppBuilder();
        }
    }
}
