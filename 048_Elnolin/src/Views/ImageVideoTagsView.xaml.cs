using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Linq;
using System.Windows.Controls;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// The view of the photo and video tag modes: the tag groups of the view model, where the tags chosen are its
    /// selected tags; its subclasses set the mode's view model as DataContext.
    /// </summary>
    public partial class ImageVideoTagsView : UserControl
    {
        static ImageVideoTagsView()
        {
            Trace.SetMark(typeof(ImageVideoTagsView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public ImageVideoTagsView()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }

        private void Tags_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedTags = ((ImageVideoTagsViewModel)DataContext).SelectedTags;
            foreach (var tag in e.RemovedItems.OfType<TagItemViewModel>())
            {
                selectedTags.Remove(tag);
            }

            foreach (var tag in e.AddedItems.OfType<TagItemViewModel>())
            {
                selectedTags.Add(tag);
            }
        }
    }
}
