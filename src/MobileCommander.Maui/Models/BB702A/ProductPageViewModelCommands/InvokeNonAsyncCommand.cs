/*
 * Base for product-page commands that complete synchronously on the page's view model.
 */
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public abstract class InvokeNonAsyncCommand : InvokeCommand
{
    public abstract void Execute(ProductPageViewModel productPageViewModel);
}
