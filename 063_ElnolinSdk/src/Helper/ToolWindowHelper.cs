/*
 * Lets subscribers veto closing a tool window: a static event is raised, and its shared arguments
 * report any refusal back to the caller.
 */
using System;

namespace Elnolin.Sdk.Helper
{
    public class CloseToolWindowEventArgs : EventArgs
    {
        private bool cancelClosing;

        public bool CancelClosing
        {
            get => cancelClosing;
            set
            {
                // Only true is accepted, so no later handler can undo an earlier veto.
                if ( value == false )
                    throw new ArgumentException( "You are only allowed to set this value to true." );
                cancelClosing = value;
            }
        }
    }

    public static class ToolWindowHelper
    {
        public static event EventHandler<CloseToolWindowEventArgs> CloseToolWindow;

        /// <summary>
        /// With no subscribers it returns true; all handlers share one args object, so a single
        /// veto yields false.
        /// </summary>
        public static bool TryCloseToolWindow()
        {
            if ( !(CloseToolWindow is null) ) {
                var eventArgs = new CloseToolWindowEventArgs();
                CloseToolWindow( null, eventArgs );
                if ( eventArgs.CancelClosing ) {
                    return false;
                }
            }
            return true;
        }
    }
}
