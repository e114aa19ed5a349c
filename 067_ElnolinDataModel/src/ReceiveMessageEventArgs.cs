/*
 * Immutable carrier for one library message, its type and text, raised through the project's
 * ReceiveMessage event.
 */
using System;
using NeTargetSettingsLib;

#pragma warning disable 1591
namespace Elnolin.DataModel
{
  internal class ReceiveMessageEventArgs : EventArgs
  {
    private readonly APP_MESSAGE_TYPE messageType;
    private readonly string message;

    public APP_MESSAGE_TYPE MessageType
    {
      get { return this.messageType; }
    }

    public string Message
    {
      get { return this.message; }
    }

    /// <summary>
    /// Both values are fixed here; the message text is passed through as given, even if null or
    /// empty.
    /// </summary>
    internal ReceiveMessageEventArgs(APP_MESSAGE_TYPE messageType, string message)
    {
      this.messageType = messageType;
      this.message = message;
    }
  }
}
#pragma warning restore 1591
