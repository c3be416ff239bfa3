/*
 * Each navigation through the current Shell fades the current page out over 75 ms, runs a
 * non-animated GoToAsync, then fades the current page back in. CurrentPage is read again after
 * navigating, so the fade-in targets whichever page is current then.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace MobileCommander.Services.Navigation
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// The leading "//" makes the route absolute, so startup lands on MainPage.
        /// </summary>
        public Task InitializeAsync()
            => NavigateToAsync("//MainPage");

        public async Task NavigateToAsync(
            string route,
            IDictionary<string, object> routeParameters = null)
        {
            ShellNavigationState shellNavigation = new(route);

            // Null parameters select the GoToAsync overload without a dictionary.
            if (routeParameters is not null)
            {
                await Shell.Current.CurrentPage.FadeTo(0, 75);
                await Shell.Current.GoToAsync(shellNavigation, false, routeParameters);
                await Shell.Current.CurrentPage.FadeTo(1, 75);
            }
            else
            {
                await Shell.Current.CurrentPage.FadeTo(0, 75);
                await Shell.Current.GoToAsync(shellNavigation, false);
                await Shell.Current.CurrentPage.FadeTo(1, 75);
            }
        }

        public async Task PopAsync()
        {
            await Shell.Current.CurrentPage.FadeTo(0, 75);
            // ".." moves back one level.
            await Shell.Current.GoToAsync("..", false);
            await Shell.Current.CurrentPage.FadeTo(1, 75);
        }
    }
}
