/*
 * Both constructors pass the device to the PlayToDeviceItem base and keep a reference to the
 * command. IsSwitchingCommandStopped reads the command's IsStopped on every call, so it turns true
 * as soon as the command is stopped, even after the context was handed on.
 */
using System;
using System.Linq;

using Ellemex.Framework.SmmBasics.Helper;

namespace Elnolin.Sdk.Helper
{
 using MediaController.PlayTo;
 /// <summary>
 /// Encapsulates a ISwitchingContext with a ControllerCommmand.
 /// This is needed if the command need to get information from
 /// the playback controller currently handled on this switching context.
 /// </summary>
 public class SwitchingContextWithCommand<TController> : PlayToDeviceItem, ISwitchingContext, IPlayToDeviceItem where TController : class
 {
  /// <summary>
  /// Copies IsCurrentViewModel from the given context; both arguments must be non-null.
  /// </summary>
  public SwitchingContextWithCommand(ISwitchingContext playToDevice, ControllerCommand<TController> parentCommand)
    : base(playToDevice)
  {
   if (parentCommand == null)
   {
    throw new ArgumentNullException("parentCommand");
   }

   if (playToDevice == null)
   {
    throw new ArgumentNullException("playToDevice");
   }

   IsCurrentViewModel = playToDevice.IsCurrentViewModel;

   this.parentCommand = parentCommand;
  }

  /// <summary>
  /// Takes IsCurrentViewModel from the caller instead of from the device; only parentCommand is
  /// checked for null here.
  /// </summary>
  public SwitchingContextWithCommand(IPlayToDeviceItem playToDevice, bool isCurrentViewModel, ControllerCommand<TController> parentCommand)
    : base(playToDevice)
  {
   if (parentCommand == null)
   {
    throw new ArgumentNullException("parentCommand");
   }

   IsCurrentViewModel = isCurrentViewModel;

   this.parentCommand = parentCommand;
  }

  #region Props

  public bool IsCurrentViewModel
  {
   get;
   private set;
  }

  public bool IsSwitchingCommandStopped
  {
   get
   {
    return parentCommand.IsStopped;
   }
  }

  public IPlaybackControllerState State { get; private set; }

  #endregion

  #region Fields

  ControllerCommand<TController> parentCommand;

  #endregion

  /// <summary>
  /// Appends the live stop state of the command to the base text for debugging.
  /// </summary>
  public override string ToString()
  {
   return base.ToString() + " IsStopped:" + DebugHelper.DebugString(IsSwitchingCommandStopped);
  }
 }
}
