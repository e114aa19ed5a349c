/*
 * Hosts the music browsing screen, exported under the "MainViewMode.BackItUpMusicBrowsing" view
 * mode with a new instance per request. At construction it takes as its DataContext the locator's
 * view model under that same key.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Enums;
using Elnolin.Sdk.Events;
using Elnolin.Sdk.List;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.BackItUpMusicBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpMusicBrowsingView : UserControl
    {
        public BackItUpMusicBrowsingView()
        {
            InitializeComponent();
            DataContext = Elnolin.Sdk.Locator.Instance.ViewModels["MainViewMode.BackItUpMusicBrowsing"];
        }
    }
}
