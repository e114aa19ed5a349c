/*
 * Taskbar control marked with ExportTaskbarAttribute three times, once per browsing mode name, so
 * the same control type is offered for each of those modes. The NonShared creation policy makes
 * the composition container build a fresh instance for every import.
 */
namespace Elnolin.Views
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    using Elnolin.Sdk.Attributes;

    /// <summary>
    /// Interaction logic for BackItUpBrowsingTaskbar.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportTaskbarAttribute("MainViewMode.BackItUpBrowsing")]
    [ExportTaskbarAttribute("MainViewMode.BackItUpImageAndVideoBrowsing")]
    [ExportTaskbarAttribute("MainViewMode.BackItUpMusicBrowsing")]
    public partial class BackItUpBrowsingTaskbar : UserControl
    {
        #region constructor
        public BackItUpBrowsingTaskbar()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
