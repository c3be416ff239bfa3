/*
 * Sets up app-wide screen-size categories for the platform, loads the XAML resources and makes the
 * shell the main page. OnStart and OnResume forward to static handlers. Only the resume path does
 * any work: it shows an update alert that can open a store listing. The window's Destroying
 * handler disconnects every Bluetooth device held by the shared collector.
 */
using MobileCommander.Maui.Helpers;
using Plugin.LocalNotification;
using OnScreenSizeMarkup.Maui;
using OnScreenSizeMarkup.Maui.Mappings;
using System;
using OnScreenSizeMarkup.Maui.Categories;

namespace MobileCommander.Maui;

public partial class App : Application
{
	protected override void OnSleep()
	{
	}

	protected override void OnStart()
	{
		OnAppStarted();
	}

	protected override void OnResume()
	{
		OnAppResumed();
	}

	public App()
	{
		// Set before the mappings and before InitializeComponent, so size-dependent markup
		// resolved while the XAML loads uses these settings.
		Manager.Current.UseNativeScreenResolution = true;

        // Each platform gets its own ascending thresholds, with each category running up to its
        // number. On any other platform, Mappings is left unchanged here.
        if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
        {
            Manager.Current.Mappings = new List<SizeMappingInfo>
            {
                new SizeMappingInfo(4.0, ScreenCategories.ExtraSmall),
                new SizeMappingInfo(5.2, ScreenCategories.Small),
                new SizeMappingInfo(6.2, ScreenCategories.Medium),  
                new SizeMappingInfo(6.9, ScreenCategories.Large), // Big Phones till 6.9
                new SizeMappingInfo(100, ScreenCategories.ExtraLarge), // Tablets
			};
		}

        if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS)
        {
            Manager.Current.Mappings = new List<SizeMappingInfo>
            {
                new SizeMappingInfo(3.5, ScreenCategories.ExtraSmall), // iPhone 4
                new SizeMappingInfo(4.7, ScreenCategories.Small), // iPhone 8
				new SizeMappingInfo(6.5, ScreenCategories.Medium), // iPhone X
                new SizeMappingInfo(7.0, ScreenCategories.Large), // iPhone 16 Pro
                new SizeMappingInfo(40, ScreenCategories.ExtraLarge), // Tablets
			};
		}

		// Runs only after the mappings are assigned, so screen-size markup in the app resources
		// sees the platform-specific categories.
		InitializeComponent();

		MainPage = new AppShell();
	}

	public static async void OnAppStarted()
	{
    }

	public static async void OnAppResumed()
	{
		await ShowDeprecationNotice(); // 11/26/2024
	}

	static async Task ShowDeprecationNotice()
	{
		// DisplayAlert yields true for the accept button and false for the cancel button. MainPage
		// is already set by the constructor before any resume.
		bool answer = await Application.Current.MainPage.DisplayAlert("Important Update", "This app will no longer be supported starting 11/26/2024. Please download our new app for the latest features and updates.", "Download Now", "Later");
		if (answer)
		{
			await Launcher.OpenAsync("https://play.google.com/store/apps/details?id=com.dortanix.dorsalix");
		}
	}

	protected override Window CreateWindow(IActivationState? activationState)
	{
		var window = base.CreateWindow(activationState);

		// Runs when the window is torn down, so that device connections held by the singleton do
		// not outlive the app window.
		window.Destroying += (sender, args) => 
		{ 
			//on interruption
			BluetoothCollector.GetInstance().DisconnectAllDevices(); 
		};

		return window;
	}
}
