using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
	/// <summary>
	/// Provides extension methods for enums and types specifically for ViewModels realted classes.
	/// </summary>
	public static class MainViewModeExtensions
	{
		/// <summary>
		/// Gets the context menu associated with the raise mode.
		/// </summary>
		/// <param name="mode">view mode specifying the menu</param>
		/// <param name="dataContext">the data context to assign to the control</param>
		/// <returns>The context menu</returns>
		public static ContextMenu GetContextMenu(this String mode, ViewModelBase dataContext)
		{
			// The indexer result is checked for null below, so a missing entry yields null to the
			// caller instead of a menu.
			ContextMenu menu = Locator.Instance.ContextMenus[mode];
			if (menu != null)
			{
				// The menu is shared, so each call replaces the data context left by the previous
				// caller.
				menu.DataContext = dataContext;
			}
			return menu;
		}
		
		/// <summary>
		/// Returns true if the dragged item is an audio or video disc
		/// </summary>
		/// <param name="e">The drag event arguments.</param>
		/// <returns>True if item is a disc</returns>
		public static Boolean IsDiscFolder(this DragEventArgs e)
		{
			if (e != null && e.Data != null)
			{
				// this is the only publicly available way to get any name
				var files = e.Data.GetData(DataFormats.FileDrop) as System.Collections.Generic.IEnumerable<String>;
				if (files != null)
				{
					// Only the first dropped path is examined; any further files or folders are
					// ignored.
					String path = files.FirstOrDefault();
					// Files and missing paths are rejected here, so DiscInfo is only built for an
					// existing directory.
					if (!String.IsNullOrEmpty(path) && System.IO.Directory.Exists(path))
					{
						var info = new DiscInfo(path);
						return info.ApplicationType.IsVideodisc() || info.ApplicationType.IsAudioDisc();
					}
				}
			}
			return false;
		}
	}
}
