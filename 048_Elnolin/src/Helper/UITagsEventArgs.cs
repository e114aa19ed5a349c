/*
 * Defines two event argument types: one with settable lists of file keys and tag names for a UI
 * tag refresh, and one with the added, deleted and modified library item view models, fixed at
 * construction.
 */
using System;
using System.Collections.Generic;

using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;


namespace Elnolin.Helper
{
	/// <summary>
	/// UI 태그 갱신 이벤트
	/// </summary>
	public class UITagsEventArgs : EventArgs
	{
		/// <summary>
		/// 갱신되어야 하는 파일 리스트
		/// </summary>
		public IList<long> FileKeys
		{
			get;
			set;
		}

		public IList<string> TagNames
		{
			get;
			set;
		}

		public IList<string> DeletedTags
		{
			get;
			set;
		}

		public IList<string> AddedTags
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Unlike UITagsEventArgs, this type has private setters, so handlers cannot replace the three
	/// sequences.
	/// </summary>
	public class FileUpdatedEventArgs : EventArgs
	{
		public FileUpdatedEventArgs(IEnumerable<LibraryItemViewModel> added, IEnumerable<LibraryItemViewModel> deleted, IEnumerable<LibraryItemViewModel> modified)
		{
			this.Added = added;
			this.Deleted = deleted;
			this.Modified = modified;
		}

		public IEnumerable<LibraryItemViewModel> Added { get; private set; }
		public IEnumerable<LibraryItemViewModel> Deleted { get; private set; }
		public IEnumerable<LibraryItemViewModel> Modified { get; private set; }
	}
}
