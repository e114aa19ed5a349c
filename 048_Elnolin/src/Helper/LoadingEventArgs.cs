/*
 * Carries the library item view models and tag items added during loading to event handlers; both
 * sequences are set once in the constructor and cannot be reassigned afterwards.
 */
using System;
using System.Collections.Generic;

using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;
using System.Windows;


namespace Elnolin.Helper
{
	public class LoadingEventArgs : EventArgs
	{
		public LoadingEventArgs(IEnumerable<LibraryItemViewModel> addedFiles, IEnumerable<ITagItem> addedTags)
		{
			this.AddedFiles = addedFiles;
			this.AddedTags = addedTags;
		}

		public IEnumerable<LibraryItemViewModel> AddedFiles { get; private set; }
		public IEnumerable<ITagItem> AddedTags { get; private set; }
	}
}
