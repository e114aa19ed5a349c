/*
 * Wraps the ComboBox named similarSettingComboBox and drives the control's visual states from its
 * own IsEnabled. OnApplyTemplate binds a DependencyPropertyWatcher to IsEnabled and switches to
 * EnableState or DisableState, both at once and on each later change. On Loaded the control
 * registers itself with ControlFinder under a fixed key, and opening the drop-down reports a step
 * to App.LiveGuide.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Duplicate.Helper;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// SimilarUpdateSimilarityCombox.xaml 的交互逻辑
    /// </summary>

    [TemplateVisualState(GroupName = CommonGroup, Name = VisibleState)]
    [TemplateVisualState(GroupName = CommonGroup, Name = CollapsedState)]

    [TemplateVisualState(GroupName = CommonGroup, Name = EnableState)]
    [TemplateVisualState(GroupName = CommonGroup, Name = DisableState)]
    public partial class SimilarUpdateSimilarityCombox : UserControl
    {
        private const string CommonGroup = "Common";
        private const string VisibleState = "VisibleState";
        private const string CollapsedState = "CollapsedState";

        private const string EnableState = "EnableState";
        private const string DisableState = "DisableState";

        private DependencyPropertyWatcher<bool> isEnabledWatcher;

        public override void OnApplyTemplate()
        {
            // A new watcher is made each time a template is applied. It watches the UserControl's
            // own IsEnabled, not the inner combo box's.
            isEnabledWatcher = new DependencyPropertyWatcher<bool>(this, "IsEnabled");
            isEnabledWatcher.PropertyChanged += IsEnabledWatcher_PropertyChanged;

            // Sets the starting state directly, because the watcher raises nothing for the value
            // it already had when subscribed.
            CheckIsEnabled();

            base.OnApplyTemplate();
        }

        private void CheckIsEnabled()
        {
            if (IsEnabled)
            {
                VisualStateManager.GoToState(this, EnableState, true);
            }
            else
            {
                VisualStateManager.GoToState(this, DisableState, true);
            }
        }

        private void IsEnabledWatcher_PropertyChanged(object sender, EventArgs e)
        {
            CheckIsEnabled();
        }

        public SimilarUpdateSimilarityCombox()
		{
			this.InitializeComponent();
            this.Loaded += SimilarUpdateSimilarityCombox_Loaded;
            this.Unloaded += SimilarUpdateSimilarityCombox_Unloaded;

            // The named inner combo box exists only after InitializeComponent, so the handler is
            // attached after that call.
            similarSettingComboBoxInner.DropDownOpened += SimilarSettingComboBoxInner_DropDownOpened;
        }

        private void SimilarSettingComboBoxInner_DropDownOpened(object sender, System.EventArgs e)
        {
            App.LiveGuide.Select((int)LiveId.Similar, (int)SimilarLiveContextName.DupSimilar_HoameSubmit, 5, 0, (int)SimilarLiveStep.DupSimilar_Home_IdenticalImagesComboBox_Click, 0);
        }

        public void OpenDropDown()
        {
            similarSettingComboBoxInner.IsDropDownOpen = true;
        }

        private void SimilarUpdateSimilarityCombox_Unloaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void SimilarUpdateSimilarityCombox_Loaded(object sender, RoutedEventArgs e)
        {
            ControlFinder.Instance.Register("SimilarUpdateSimilarityCombox.ShowSimilarUpdateSimilarityCombox", this);
        }

        private ComboBox similarSettingComboBoxInner { get { return similarSettingComboBox; } }

        /// <summary>
        /// Reads and writes only the inner combo box's IsEnabled, so the UserControl's IsEnabled,
        /// and with it the visual state, stays unchanged. The guard skips assigning the value the
        /// combo box already has.
        /// </summary>
        public bool IsEnable
        {
            get { return similarSettingComboBoxInner.IsEnabled; }
            set
            {
                if (value != similarSettingComboBoxInner.IsEnabled)
                {
                    similarSettingComboBoxInner.IsEnabled = value;
                }
            }
        }

        ~SimilarUpdateSimilarityCombox()
        {
            try
            {
                // The finalizer runs off the UI thread, and a DependencyObject may only be touched
                // on its own thread, so the ClearValue inside Dispose is posted to the dispatcher.
                // Any failure in posting or in disposal is swallowed.
                Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        try
                        {
                            isEnabledWatcher?.Dispose();
                        }
                        catch (Exception)
                        {

                        }
                    }));
            }
            catch(Exception)
            {

            }
        }
    }
}
