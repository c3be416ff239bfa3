/*
 * Music-page command base. It declares ExecuteAsync for a MusicPageViewModel and sets the
 * loop-mode display.
 */
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Devices.BB702A;


namespace MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands
{
  public abstract class InvokeAsyncCommand : InvokeCommand
  {
    public abstract Task ExecuteAsync(MusicPageViewModel musicPageViewModel);

    protected static async Task SetDisplayToListLoopMode(MusicPageViewModel model)
    {
      model.LoopModeGlyph = "\ue913";
      model.LoopModeColor = "#DE231D";
    }

    protected static async Task SetDisplayToSingleLoopMode(MusicPageViewModel model)
    {
      model.LoopModeGlyph = "\ue914";
      model.LoopModeColor = "#DE231D";
    }

    /// <summary>
    /// Random play reuses the list-loop glyph but applies the not-selected color, so only the color
    /// tells the two apart.
    /// </summary>
    protected static async Task SetDisplayToRandomPlayMode(MusicPageViewModel model)
    {
      model.LoopModeGlyph = "\ue913";
      model.LoopModeColor = Defaults.DefaultNotSelectedMusicOptionColor;
    }
  }
}
