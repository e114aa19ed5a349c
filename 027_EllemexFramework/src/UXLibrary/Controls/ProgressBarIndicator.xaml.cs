/*
 * Runs a storyboard on the border element each time IsInflated changes. True starts
 * UXProgressBarIndicatorStoryboard and false starts UXProgressBarReverseStoryboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ellemex.Framework.UXLibrary.Controls
{
    public partial class ProgressBarIndicator
    {
        public static readonly DependencyProperty IsInflatedProperty =
            DependencyProperty.Register("IsInflated", typeof(bool), typeof(ProgressBarIndicator), 
                                        new UIPropertyMetadata(false, IsInflated_PropertyChanged));
        
        /// <summary>
        /// Defines if the Shine should be inflated or deflated.
        /// </summary>
        public bool IsInflated
        {
            get
            {
                return (bool) GetValue(IsInflatedProperty);
            }
            set
            {
                SetValue(IsInflatedProperty, value);
            }
        }

        /// <summary>
        /// Fires only on an actual change, so the false default starts no storyboard until
        /// IsInflated has first been set true.
        /// </summary>
        private static void IsInflated_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var self = (ProgressBarIndicator) d;
            if ((bool) args.NewValue)
            {
                self.Inflate();
            }
            else
            {
                self.Deflate();
            }
        }

        private void Inflate()
        {
            // Looked up by key on each call. FindResource throws if the key is missing, and the
            // cast throws if the resource is not a Storyboard.
            var sb = (Storyboard) FindResource("UXProgressBarIndicatorStoryboard");
            border.BeginStoryboard(sb);
        }

        private void Deflate()
        {
            var sb = (Storyboard) FindResource("UXProgressBarReverseStoryboard");
            border.BeginStoryboard(sb);
        }

        public ProgressBarIndicator()
        {
            InitializeComponent();
        }
    }
}
