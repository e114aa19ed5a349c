/*
 * Models a selectable, non-category tag node whose label can carry a file count and whose checkbox
 * changes ripple outward. When the checkbox state really changes, it raises a property
 * notification, asks the main window to react to the new selection, and has the parent node
 * recompute its own checkbox state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BraveRex
{
    public class AITag : AITagBase
    {
        public override string DisplayString
        {
            get
            {
                // The count is shown when the tag is a result or has at least one file. For
                // example, three files give "Dog (3)", and a result tag with null files still
                // shows "(0)".
                if (IsResult || (files != null && files.Count > 0))
                {
                    return string.Format("{0} ({1})", DisplayName, files == null ? 0 : files.Count());
                }
                else
                {
                    return DisplayName;
                }
            }
        }

        public override bool IsCategory
        {
            get { return false; }
        }

        public override bool IsCheckBoxSelected
        {
            get
            {
                return isCheckBoxSelected;
            }
            set
            {
                // Re-assigning the same value returns early, so the window and parent are not told
                // again.
                if (isCheckBoxSelected != value)
                {
                    isCheckBoxSelected = value;
                    OnPropertyChanged("IsCheckBoxSelected");
                    // The pattern test skips the window call when the main window is not this
                    // application's MainWindow type.
                    if (Application.Current.MainWindow is MainWindow win)
                    {
                        win.SelectChanged();
                    }
                    if (Parent != null)
                    {
                        Parent.UpdateCheckBoxSelected();
                    }
                }
            }
        }
    }
}
