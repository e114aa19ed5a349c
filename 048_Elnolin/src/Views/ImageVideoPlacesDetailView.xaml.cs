/*
 * Code-behind for the image and video places detail view; it only builds the XAML-defined content
 * and adds no behaviour of its own.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ellemex.Library.Extensions;
using Elnolin.Container;
using Elnolin.Helper;
using Elnolin.Locators;
using Elnolin.Models;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for ImageVideoPlacesDetailView.xaml
    /// </summary>
    public partial class ImageVideoPlacesDetailView : UserControl
    {
        public ImageVideoPlacesDetailView()
        {
            InitializeComponent();
        }
    }
}
