/*
 * Command that calls EnumerateAndReport on a PlayToModel, passing the initialising flag given at
 * construction; a null controller makes Execute do nothing.
 */
using MediaController.PlayTo;

namespace Elnolin.Sdk.Helper
{
 internal class EnumerateAndReportCommand : ControllerCommand<PlayToModel>
 {
  internal EnumerateAndReportCommand(bool isInitializing)
  {
   this.isInitializing = isInitializing;
  }

  public override void Execute(PlayToModel controller)
  {
   if (controller != null)
   {
    controller.EnumerateAndReport(isInitializing);
   }
  }

  public override bool IsRemoveAll
  {
   get
   {
    return false;
   }
  }

  #region Fields

  private bool isInitializing;

  #endregion
 }
}
