/*
 * Binds the popup settings content to the settings view model of the current similar view. On each
 * Loaded it fetches that view through Locator. If the view is a SimilarView with a non-null
 * SimilarPopUpSetting, it makes that the DataContext and calls its Load.
 */
using System.Windows;
using System.Windows.Controls;
using Ellemex.Duplicate.Models.Similar;
using Ellemex.Duplicate.Helper;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// SimilarPopupSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SimilarPopupSettingView : UserControl
    {
        SimilarPopUpSettingViewModel viewModel;
        public SimilarPopupSettingView()
        {
            InitializeComponent();

            Loaded += SimilarPopupSettingView_Loaded;
            Unloaded += SimilarPopupSettingView_Unloaded;
        }

        private void SimilarPopupSettingView_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void SimilarPopupSettingView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again after the control re-enters the tree, so Load may run more
            // than once.
            var similarView = Locator.GetCurrentView() as SimilarView;
            if (similarView == null)
            {
                return;
            }

            if (similarView.SimilarPopUpSetting != null)
            {
                viewModel = similarView.SimilarPopUpSetting;
                DataContext = similarView.SimilarPopUpSetting;

                similarView.SimilarPopUpSetting.Load();
            }
        }
    }
}
