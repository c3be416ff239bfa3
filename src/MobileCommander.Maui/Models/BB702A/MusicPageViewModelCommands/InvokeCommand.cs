/*
 * Music-page command base that adds nothing to the shared helpers.
 */
using MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;


namespace MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands
{
  public abstract class InvokeCommand : BasePageViewModelCommands.InvokeCommand
  {
  }
}
