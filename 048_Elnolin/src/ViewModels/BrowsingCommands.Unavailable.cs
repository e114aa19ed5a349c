using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Commands of the browsing views whose work no part holds: they offer nothing and never run.
    /// </summary>
    public static partial class BrowsingCommands
    {
        /// <summary>
        /// The send-to targets of the selection. No part names a target (no member of CopyToTargetItem
        /// is read), so none is offered.
        /// </summary>
        public static IEnumerable<CopyToTargetItem> CreateSendToTargets(ISelectionProvider viewModel, bool includeFaces)
        {
            return Enumerable.Empty<CopyToTargetItem>();
        }

        /// <summary>
        /// Changing the date and time of the selected files: no part holds the dialog it opens, so the
        /// command never runs.
        /// </summary>
        public static ICommand ChangeDateTimeCommand(ISelectionProvider viewModel)
        {
            return NullCommand.Default;
        }

        /// <summary>
        /// Naming the people of the selection is the face plug-in's work, in its own views; here the
        /// command never runs.
        /// </summary>
        public static ICommand NamePersonCommand(ISelectionProvider viewModel)
        {
            return NullCommand.Default;
        }
    }
}
