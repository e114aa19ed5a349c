/*
 * Wraps a library item, taken from another item view model or built from a File, as a playlist
 * entry. Its Position is a plain stored number that is not tied to any playlist record. Equality
 * is by reference only, and the hash code comes from the base type.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.Contracts;
using Ellemex.Framework.CoverArt;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MultimediaDatabase.Container.Player;
using System.Windows;
using System.Windows.Threading;
using Ellemex.Framework.SmmContracts.Player;
using Ellemex.Library;

namespace Elnolin.Sdk.ViewModels
{
    public class GenericLibraryPlaylistItemViewModel : LibraryItemViewModel, IPlaylistItemWithSetPosition
    {
        # region Constructors

        public GenericLibraryPlaylistItemViewModel(LibraryItemViewModel source) : base(source)
        {
        }

        public GenericLibraryPlaylistItemViewModel(File source) : base(source)
        {
        }

        # endregion

        # region Public Properties

        public int Position { get; set; }

        # endregion

        # region Public Methods

        /// <summary>
        /// Has no effect, so Position keeps its value and only the property setter changes it.
        /// </summary>
        public void SetPosition(int newPosition)
        {
        }

        
        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }

}
