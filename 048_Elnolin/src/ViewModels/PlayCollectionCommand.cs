using System;
using Elnolin.Helper.PlayTo;

namespace Elnolin.ViewModels;

/// <summary>
/// Plays the collection through the base command, which waits until a playback controller is ready.
/// </summary>
internal class PlayCollectionCommand : WaitForControllerAndInvokeCommand
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PlayCollectionCommand" /> class.
    /// </summary>
    /// <param name="action">The action.</param>
    internal PlayCollectionCommand(Action action)
        : base(action)
    {
    }
}
