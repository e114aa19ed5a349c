/*
 * A window exposing its canvas, render root and ink canvas through IImageEditView, and removing
 * any canvas item that asks to be removed.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using NorveBex.Util;
using NorveBex.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace NorveBex.View
{
    /// <summary>
    /// Interaction logic for ImageEditWindow.xaml
    /// </summary>
    public partial class ImageEditWindow : Window, IImageEditView
    {
        public ImageEditWindow() 
        {
            InitializeComponent();
            // Passing true for handledEventsToo means removal still happens even if something
            // below has already marked the event handled; OriginalSource is the CanvasItem that
            // raised it.
            Canvas.AddHandler(CanvasItem.RequestRemoveEvent, new RoutedEventHandler((object s, RoutedEventArgs e)=>
            {
                Canvas.Children.Remove(e.OriginalSource as UIElement);
            }),true);
        }

        public Canvas Canvas { get { return canvas; } }
        public UIElement RenderRoot { get { return root; } }

        public InkCanvas InkCanvas { get { return inkCanvas; } }
    }
}
