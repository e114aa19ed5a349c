/*
 * Keeps one process-wide undo/redo history of subtitle edits in two lists, each used as a stack
 * whose top is the last element. Undo and Redo run the operation's command, then move the
 * operation to the other stack. Those two methods and AddHistory then queue, through the
 * dispatcher, a refresh of the main window's subtitle view model.
 */
using DorleRex.Subtitle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DorleRex.Helper
{
	public static class SubtitleEditHistory
	{
		private static List<UndoRedoOperation> undoOperations = new List<UndoRedoOperation>();
		private static List<UndoRedoOperation> redoOperations = new List<UndoRedoOperation>();

		public static List<UndoRedoOperation> UndoOperations => undoOperations;

		public static List<UndoRedoOperation> RedoOperations => redoOperations;

		public static void AddHistory(UndoRedoOperation operation)
		{	
			undoOperations.Add(operation);
			// A new edit starts a fresh branch of history, so anything previously undone can no
			// longer be redone.
			redoOperations.Clear();
			OnOperationChanged();
		}

		public static bool Undo()
		{
			if (UndoOperations.Count > 0)
			{
				var operation = UndoOperations.ElementAt(UndoOperations.Count - 1);
				// The command runs before the operation is moved, so if Execute throws, the
				// operation stays on the undo stack.
				operation.UndoCommand.Execute(null);
				RedoOperations.Add(operation);
				UndoOperations.Remove(operation);
				OnOperationChanged();
				return true;
			}
			return false;
		}

		public static bool Redo()
		{
			if (RedoOperations.Count > 0)
			{
				var operation = RedoOperations.ElementAt(RedoOperations.Count - 1);
				operation.RedoCommand.Execute(null);
				UndoOperations.Add(operation);
				RedoOperations.Remove(operation);
				OnOperationChanged();
				return true;
			}
			return false;
		}

		public static void Reset()
		{
			RedoOperations.Clear();
			UndoOperations.Clear();
		}

		private static void OnOperationChanged()
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				(Application.Current.MainWindow as MainWindow).SubtitleViewModel.UpdateUndoOperations();
			}));
		}
	}
}
