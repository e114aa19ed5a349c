/*
 * Holds three pairs of numbers, kept, removed and remaining, each made of a size stored as long
 * and a count stored as int. They are dependency properties so bindings see changes. A separate
 * list holds the removed items.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ellemex.Duplicate.Helper
{
    public class ItemResultTemplate : DependencyObject
    {
        /// <summary>
        /// RemovedItems starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public ItemResultTemplate()
        {
            RemovedItems = new List<ItemBase>();
        }

        /// <summary>
        /// The default is cast to long because WPF requires the default value's type to match the
        /// registered property type. A plain 0 is an int and would make registration throw; the
        /// other size properties follow the same rule.
        /// </summary>
        public static readonly DependencyProperty KeptFileSizeProperty =
          DependencyProperty.Register("KeptFileSize", typeof(long), typeof(ItemResultTemplate),
              new PropertyMetadata((long)0));

        public long KeptFileSize
        {
            get { return (long)GetValue(KeptFileSizeProperty); }
            set { SetValue(KeptFileSizeProperty, value); }
        }

        public static readonly DependencyProperty KeptFileNumProperty =
           DependencyProperty.Register("KeptFileNum", typeof(int), typeof(ItemResultTemplate),
               new PropertyMetadata(0));

        public int KeptFileNum
        {
            get { return (int)GetValue(KeptFileNumProperty); }
            set { SetValue(KeptFileNumProperty, value); }
        }

        public static readonly DependencyProperty RemoveFileSizeProperty =
            DependencyProperty.Register("RemoveFileSize", typeof(long), typeof(ItemResultTemplate),
                new PropertyMetadata((long)0));

        public long RemoveFileSize
        {
            get { return (long)GetValue(RemoveFileSizeProperty); }
            set { SetValue(RemoveFileSizeProperty, value); }
        }


        public static readonly DependencyProperty RemoveFileNumProperty =
            DependencyProperty.Register("RemoveFileNum", typeof(int), typeof(ItemResultTemplate),
                new PropertyMetadata(0));

        public int RemoveFileNum
        {
            get { return (int)GetValue(RemoveFileNumProperty); }
            set { SetValue(RemoveFileNumProperty, value); }
        }

        public static readonly DependencyProperty RemainingFileSizeProperty =
            DependencyProperty.Register("RemainingFileSize", typeof(long), typeof(ItemResultTemplate),
                new PropertyMetadata((long)0));

        public long RemainingFileSize
        {
            get { return (long)GetValue(RemainingFileSizeProperty); }
            set { SetValue(RemainingFileSizeProperty, value); }
        }

        public static readonly DependencyProperty RemainingFileNumProperty =
            DependencyProperty.Register("RemainingFileNum", typeof(int), typeof(ItemResultTemplate),
                new PropertyMetadata(0));

        public int RemainingFileNum
        {
            get { return (int)GetValue(RemainingFileNumProperty); }
            set { SetValue(RemainingFileNumProperty, value); }
        }

        /// <summary>
        /// A plain CLR property, not a dependency property, so replacing the list or changing its
        /// contents does not notify bindings.
        /// </summary>
        public List<ItemBase> RemovedItems { get; set; }

    }
}
