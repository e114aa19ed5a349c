using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace CalmeVan
{
    /// <summary>
    /// The undo list of the open image. Each committed edit is a step numbered from 1; undoing to
    /// step N keeps steps 1..N-1 and shows the result of step N-1 (the source when N is 1).
    /// </summary>
    public static class ImageEditHelper
    {
        public static ObservableCollection<UndoRedoOperation> UndoOperations { get; } = new ObservableCollection<UndoRedoOperation>();

        public static ObservableCollection<UndoRedoOperation> RedoOperations { get; } = new ObservableCollection<UndoRedoOperation>();

        public static void AddEditOperation(UndoRedoOperation operation)
        {
            operation.Steps = UndoOperations.Count + 1;
            UndoOperations.Add(operation);
            RedoOperations.Clear();
        }

        public static void Undo(int steps)
        {
            if (steps < 1 || steps > UndoOperations.Count + RedoOperations.Count)
            {
                return;
            }

            // Redo entries come back first, in order, so the steps are one list again.
            foreach (var operation in RedoOperations.ToList())
            {
                UndoOperations.Add(operation);
            }
            RedoOperations.Clear();

            while (UndoOperations.Count >= steps)
            {
                var last = UndoOperations[UndoOperations.Count - 1];
                UndoOperations.RemoveAt(UndoOperations.Count - 1);
                RedoOperations.Insert(0, last);
            }

            ShowCurrent();
        }

        /// <summary>
        /// Redoing step N brings back the redo entries up to it, so steps 1..N are kept.
        /// </summary>
        public static void Redo(int steps)
        {
            while (RedoOperations.Count > 0 && UndoOperations.Count < steps)
            {
                UndoOperations.Add(RedoOperations[0]);
                RedoOperations.RemoveAt(0);
            }

            ShowCurrent();
        }

        private static void ShowCurrent()
        {
            var current = UndoOperations.OfType<EditOperation>().LastOrDefault();
            var mainWindow = Application.Current?.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.ShowEditResult(current?.filePath ?? string.Empty);
            }
        }

        public static void Reset()
        {
            UndoOperations.Clear();
            RedoOperations.Clear();
        }
    }
}
