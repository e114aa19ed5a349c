/*
 * Gives the program one shared Locator that exposes five indexers, for view models, views,
 * taskbars, context menus and custom header bars, each created once in the private constructor.
 */
using System.Collections.Concurrent;
using System.Windows;
using Elnolin.Sdk.Indexers;

namespace Elnolin.Sdk {
	public class Locator {
		private Locator() {
			this.ViewModels = new ViewModelIndexer();
			Views = new ViewIndexer();
			Taskbars = new TaskbarIndexer();
			ContextMenus = new ContextMenuIndexer();
			CustomHeaderBars = new CustomHeaderBarIndexer();
		}

		/// <summary>
		/// Built eagerly by the static initializer, so Instance never returns null.
		/// </summary>
		private static readonly Locator instance = new Locator();
		public static Locator Instance
		{
			get { return instance; }
		}

		public ViewModelIndexer ViewModels { get; private set; }

		public ViewIndexer Views { get; private set; }

		public TaskbarIndexer Taskbars { get; private set; }

		public ContextMenuIndexer ContextMenus { get; private set; }

		public CustomHeaderBarIndexer CustomHeaderBars { get; private set; }

	}
}
