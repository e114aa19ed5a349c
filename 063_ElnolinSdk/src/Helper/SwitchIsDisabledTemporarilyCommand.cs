/*
 * Command that sets a PlayToModel's temporary-disable state to the flag given at construction; a
 * null controller makes Execute do nothing. Two instances count as equal only when they have the
 * same runtime type and the same flag, and ToString adds that flag for debugging.
 */
using MediaController.PlayTo;

using Ellemex.Framework.SmmBasics.Helper;

namespace Elnolin.Sdk.Helper
{
 internal class SwitchIsDisabledTemporarilyCommand : ControllerCommand<PlayToModel>
 {
  internal SwitchIsDisabledTemporarilyCommand(bool disabled)
  {
   isDisabledTemporarily = disabled;
  }

  public override void Execute(PlayToModel controller)
  {
   if (controller != null)
   {
    controller.SwitchIsTemporarilyDisabled(isDisabledTemporarily);
   }
  }

  public override bool IsRemoveAll
  {
   get
   {
    return false;
   }
  }

  public override bool IsStopCurrentOfSameType
  {
   get
   {
    return true;
   }
  }

  public override bool IsEqual(IControllerCommand<PlayToModel> other)
  {
   bool isEqual = false;
   if (other != null && other.GetType() == GetType())
   {
    SwitchIsDisabledTemporarilyCommand command = other as SwitchIsDisabledTemporarilyCommand;

    if (isDisabledTemporarily == command.isDisabledTemporarily)
    {
     isEqual = true;
    }
   }

   return isEqual;
  }

  public override string ToString()
  {
   return base.ToString() + " -> " + DebugHelper.DebugString(isDisabledTemporarily);
  }

  #region Fields

  private bool isDisabledTemporarily;

  #endregion
 }
}
