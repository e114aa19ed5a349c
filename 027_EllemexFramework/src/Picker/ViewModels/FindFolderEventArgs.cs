/*
 * Carries a folder lookup request to its handlers, who fill in the match and the unmatched rest.
 */
namespace Ellemex.Framework.Picker.ViewModels
{
	using System;

	internal class FindFolderEventArgs : EventArgs
	{
		public Uri Uri { get; private set; }

		public string UnmatchedPart { get; set; }

		public FolderItemViewModel Folder { get; set; }

		public FindFolderEventArgs(Uri uri)
		{
			this.Uri = uri;
		}
	}
}
