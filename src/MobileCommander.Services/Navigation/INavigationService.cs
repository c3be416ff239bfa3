/*
 * Defines asynchronous startup navigation, navigation to a route with optional parameters, and
 * going back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileCommander.Services.Navigation
{
    public interface INavigationService
    {
        Task InitializeAsync();

        Task NavigateToAsync(string route, IDictionary<string, object> routeParameters = null);

        Task PopAsync();
    }
}
