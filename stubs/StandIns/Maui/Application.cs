// Stand-in for MAUI's Application and Window, a plain one: the phone (or example/Host, or a test) calls
// IApplication.CreateWindow and then IWindow's Created, Resumed and Destroying, as Android's activity would.
// Created starts the app (OnStart) and shows its root page (Appearing); Resumed calls OnResume.
namespace Microsoft.Maui
{
    public interface IActivationState { }

    public interface IApplication
    {
        IWindow CreateWindow(IActivationState? activationState);
    }

    public interface IWindow
    {
        void Created();
        void Resumed();
        void Destroying();
    }
}

namespace Microsoft.Maui.Controls
{
    public class Application : Element, IApplication
    {
        public Application()
        {
            Current = this;
        }

        public static Application? Current { get; private set; }

        public Page? MainPage { get; set; }

        protected virtual Window CreateWindow(IActivationState? activationState)
        {
            return new Window(MainPage!);
        }

        IWindow IApplication.CreateWindow(IActivationState? activationState)
        {
            Window window = CreateWindow(activationState);
            window.Application = this;
            return window;
        }

        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnSleep() { }

        internal void SendStart() => OnStart();
        internal void SendResume() => OnResume();

        public void Quit()
        {
            Console.WriteLine("[app] quit");
        }
    }

    public class Window(Page page) : Element, IWindow
    {
        public Page Page { get; } = page;
        internal Application? Application { get; set; }

        public event EventHandler? Created;
        public event EventHandler? Resumed;
        public event EventHandler? Destroying;

        void IWindow.Created()
        {
            Created?.Invoke(this, EventArgs.Empty);
            Application?.SendStart();
            (Page is Shell shell ? shell.CurrentPage : Page).SendAppearing();
        }

        void IWindow.Resumed()
        {
            Resumed?.Invoke(this, EventArgs.Empty);
            Application?.SendResume();
        }

        void IWindow.Destroying()
        {
            Destroying?.Invoke(this, EventArgs.Empty);
        }
    }
}
