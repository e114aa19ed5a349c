namespace Elnolin.Plugins.FaceRecognition.Views
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Ellemex.MediaLibrary;
    using Elnolin.Plugins.FaceRecognition.Controls;
    using Elnolin.Plugins.FaceRecognition.ViewModels;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Attributes;

    /// <summary>
    /// The faces screen ("MainViewMode.FaceBrowsing", also the image library's Faces mode): the named and the unnamed
    /// persons; a double click on one shows its faces, the Faces button goes back. The persons or faces chosen are the
    /// view model's selection, which its context menu acts on. Its bar offers the view model's face only and full photo
    /// views, confirming all faces, face detection, the instructions, the licence setup (while the licence message is
    /// shown) and the sorting of a face group's items; a person being renamed shows a name box.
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

        /// <summary>
        /// The name box (the plug-in's AutoCompleteTextBox) of a person being renamed (RenamePersonCommand): the name
        /// it confirms renames the person.
        /// </summary>
        private void personName_Initialized(object sender, EventArgs e)
        {
            var nameBox = (AutoCompleteTextBox)sender;
            nameBox.TextConfirmed += (confirmingBox, confirmed) =>
            {
                var person = nameBox.DataContext as FacesPersonViewModel;
                if (person != null)
                {
                    person.RenamePersonName(confirmed.Text);
                    person.IsEditingName = false;
                }
            };
        }

        private void faceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ViewModel.SetSelectedItems(this.faceList.SelectedItems.OfType<IUIMediaItem>().ToList());
        }
    }
}
