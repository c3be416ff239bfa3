/*
 * Declares the async command base: subclasses implement ExecuteAsync against any
 * BasePageViewModel.
 */
using MobileCommander.Maui.ViewModels.BB702A;


namespace MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands
{
  public abstract class InvokeAsyncCommand : InvokeCommand
  {
    public abstract Task ExecuteAsync(BasePageViewModel model);
  }
}
