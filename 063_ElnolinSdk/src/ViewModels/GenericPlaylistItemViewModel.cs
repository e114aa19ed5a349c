/*
 * Adapts a UI media item into a playlist entry whose Position is just a stored number. SetPosition
 * only raises a trace failure and leaves Position unchanged, and the item always reports that it
 * is not offline.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using System.Diagnostics;

namespace Elnolin.Sdk.ViewModels
{
    public class GenericPlaylistItemViewModel : GenericMediaItem, IPlaylistItemWithSetPosition
    {
        # region Constructors

        public GenericPlaylistItemViewModel(IUIMediaItem item): base(item)
        {
        }

        # endregion

        # region Public Properties

        public int Position { get; set; }

        # endregion

        # region Public Methods

        public void SetPosition(int newPosition)
        {
            Trace.Fail("SetPosition(int newPosition) call unexpected in GenericPlaylistItemViewModel");
        }
        
        # endregion

        public bool IsOneDriveFileOffline { get { return false; } }
    }   
}
