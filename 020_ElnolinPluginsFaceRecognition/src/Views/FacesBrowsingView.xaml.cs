namespace Elnolin.Plugins.FaceRecognition.Views
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Ellemex.MediaLibrary;
    using Elnolin.Plugins.FaceRecognition.ViewModels;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Attributes;

    /// <summary>
    /// The faces screen ("MainViewMode.FaceBrowsing", also the image library's Faces mode): the named and the unnamed
    /// persons; a double click on one shows its faces, the Faces button goes back. The persons or faces chosen are the
    /// view model's selection, which its context menu acts on.
    /// </summary>
    [ExportView("MainViewMode.FaceBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class FacesBrowsingView : UserControl
    {
        public FacesBrowsingView()
        {
            this.InitializeComponent();
            this.DataContext = Locator.Instance.ViewModels["MainViewMode.FaceBrowsing"];
        }

        private FacesBrowsingViewModel ViewModel
        {
            get { return (FacesBrowsingViewModel)this.DataContext; }
        }

        private void personList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ViewModel.SetSelectedGroups(this.namedPersonList.SelectedItems.OfType<CollectionViewGroupWrapper>()
                .Concat(this.unnamedPersonList.SelectedItems.OfType<CollectionViewGroupWrapper>()));
        }

        private void personList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.ViewModel.SwitchToFaceDetailViewCommand.CanExecute(null))
            {
                this.ViewModel.SwitchToFaceDetailViewCommand.Execute(null);
            }
        }

        private void faceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ViewModel.SetSelectedItems(this.faceList.SelectedItems.OfType<IUIMediaItem>().ToList());
        }
    }
}
