/*
 * Command that asks a PlayToModel to switch to a given device item and skips a null controller.
 * Equality compares device ids alone, so two commands for the same device are equal whatever else
 * their items hold.
 */
using System;

using MediaController.PlayTo;

using Ellemex.Framework.SmmBasics.Helper;

namespace Elnolin.Sdk.Helper
{
 internal class SwitchSelectedItemCommand : ControllerCommand<PlayToModel>
 {
  /// <summary>
  /// The item is wrapped with this command as parent and isCurrentViewModel false, so the context
  /// passed to SwitchToInner can report whether this command has been stopped.
  /// </summary>
  internal SwitchSelectedItemCommand(IPlayToDeviceItem item)
  {
   if (item == null)
   {
    throw new ArgumentNullException("item");
   }

   this.item = new SwitchingContextWithCommand<PlayToModel>(item, false, this);
  }

  public override void Execute(PlayToModel controller)
  {
   if (controller != null)
   {
    controller.SwitchToInner(item);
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
    SwitchSelectedItemCommand command = other as SwitchSelectedItemCommand;

    if (item.DeviceId == command.item.DeviceId)
    {
     isEqual = true;
    }
   }

   return isEqual;
  }

  public override string ToString()
  {
   return base.ToString() + " -> " + DebugHelper.DebugString(item);
  }

  #region Fields

  private ISwitchingContext item;

  #endregion
 }
}
