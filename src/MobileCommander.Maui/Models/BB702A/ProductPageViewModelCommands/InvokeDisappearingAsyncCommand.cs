using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeDisappearingAsyncCommand : InvokeAsyncCommand
{
    /// <summary>
    /// Awaits SetDisappearing so any steps added there finish before the returned task does.
    /// </summary>
    public override async Task ExecuteAsync(ProductPageViewModel productPageViewModel)
    {
        await SetDisappearing(productPageViewModel);
    }

    private static async Task SetDisappearing(ProductPageViewModel model)
    {
        //Currently, nothing needs to be updated when ProductPage disappears,
        //however, this command exists in case future functionality
        //depends on the Page disappearing - e.g. stop manual processing - disconnect, etc.
    }
}
