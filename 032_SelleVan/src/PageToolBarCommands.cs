/*
 * Four static read-only CompositeCommand instances for save, save-as, undo and redo, created once
 * and shared by all code that references them.
 */
using SelleVan.Common;

namespace SelleVan
{
	public static class PageToolBarCommands
	{
		public static readonly CompositeCommand SaveCommand = new CompositeCommand();
		public static readonly CompositeCommand SaveAsCommand = new CompositeCommand();
		public static readonly CompositeCommand UndoCommand = new CompositeCommand();
		public static readonly CompositeCommand RedoCommand = new CompositeCommand();
	}
}
