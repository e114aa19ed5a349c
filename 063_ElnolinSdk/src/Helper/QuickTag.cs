/*
 * Holds one quick tag's state. IsPinned and IsTagPressed are dependency properties that default to
 * false, so bindings see their changes. Name and IsReplaced are plain auto-properties, which raise
 * no change notification.
 */
using System.Windows;

namespace Elnolin.Sdk.Helper
{
    public class QuickTag : DependencyObject
    {
        #region Properties

        public string Name { get; set; }

        #region IsPinned
        public static readonly DependencyProperty IsPinnedProperty =
            DependencyProperty.Register("IsPinned", typeof(bool), typeof(QuickTag), new UIPropertyMetadata(false));

        public bool IsPinned
        {
            get { return (bool)GetValue(IsPinnedProperty); }
            set { SetValue(IsPinnedProperty, value); }
        }
        #endregion

        public bool IsReplaced { get; set; }

        #region IsTagPressed
        public static readonly DependencyProperty IsTagPressedProperty =
            DependencyProperty.Register("IsTagPressed", typeof(bool), typeof(QuickTag), new UIPropertyMetadata(false));

        public bool IsTagPressed
        {
            get { return (bool)GetValue(IsTagPressedProperty); }
            set { SetValue(IsTagPressedProperty, value); }
        }
        #endregion

        #endregion
    }
}
