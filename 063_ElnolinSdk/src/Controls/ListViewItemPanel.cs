using System;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// The panel of one row of a list view. Every row reports once it is loaded
    /// (<see cref="LoadingCompleted"/>, sender: the row), so hooks can track the visible rows.
    /// </summary>
    public class ListViewItemPanel : Grid
    {
        public ListViewItemPanel()
        {
            Loaded += (sender, e) =>
            {
                var handler = LoadingCompleted;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            };
        }

        public static event EventHandler LoadingCompleted;
    }
}
