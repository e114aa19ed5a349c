/*
 * Hosts the media item info panel in a resizable tool window owned by the main window. The
 * constructor rejects null arguments, flags the selection provider as showing item info, takes an
 * IMediaInfoViewModel from the composition container as the data context and hands it the selected
 * items. Closing can start from either side: the view model's panel-closing callback closes the
 * window, and the window's Closing handler clears the provider flag and forwards to the caller's
 * closing handler.
 */
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// Interaction logic for MediaInfoDialog.xaml
    /// </summary>
    public partial class MediaInfoDialog : ToolWindow
    {
        private CancelEventHandler cancelHandler;
        private IItemInfoSupportingViewModel selectionProvider;
        private bool isClosing;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal MediaInfoDialog self = null;

        public MediaInfoDialog(IEnumerable<IUIMediaItem> selectedItems, IItemInfoSupportingViewModel selectionProvider,
            System.ComponentModel.CancelEventHandler closing)
        {
            if (selectedItems == null)
            {
                throw new ArgumentNullException(nameof(selectedItems));
            }
            if (selectionProvider == null)
            {
                throw new ArgumentNullException(nameof(selectionProvider));
            }

            this.selectionProvider = selectionProvider;
            this.selectionProvider.IsItemInfoVisible = true;

            this.HasResizeBorder = true;
            this.Title = Elnolin.Sdk.Resources.Strings.IDS_ITEM_INFO;
            // Kept in a field rather than subscribed to Closing, so self_Closing can forward it
            // once and then drop it.
            this.cancelHandler += closing;

            this.Owner = Application.Current.MainWindow;
            this.InitializeComponent();
            IMediaInfoViewModel mediaInfo = CompositionHelper.Default.Container.GetExport<IMediaInfoViewModel>().Value;
            this.DataContext = mediaInfo;
            mediaInfo.IsControlPanelVisible = true;
            mediaInfo.SetSelectedItems(selectedItems);
            // Clears itself first so it runs at most once, and skips Close when the Closing
            // handler has already set isClosing, avoiding a second Close on a window that is
            // already closing.
            mediaInfo.OnPanelClosingCallback = () =>
            {
                mediaInfo.OnPanelClosingCallback = null;
                mediaInfo.IsControlPanelVisible = false;
                if (!this.isClosing)
                {
                    this.Close();
                }
            };
            this.Closing += this.self_Closing;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(AdvertisingDialog), new UIPropertyMetadata(String.Empty));

        public FrameworkElement CustomContent
        {
            get { return (FrameworkElement)GetValue(CustomContentProperty); }
            set { SetValue(CustomContentProperty, value); }
        }

        public static readonly DependencyProperty CustomContentProperty =
            DependencyProperty.Register("CustomContent", typeof(FrameworkElement), typeof(AdvertisingDialog), new UIPropertyMetadata(null));

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Positions the window only when it is attached to a presentation source. Example: a
            // main window with Left 100 and Width 1000, and this window with ActualWidth 400,
            // gives Left = 100 + (1000 - 400) / 2 = 400.
            if (PresentationSource.FromVisual(this) != null)
            {
                Window mainWindow = Application.Current.MainWindow;

                this.Left = mainWindow.Left + (mainWindow.Width - this.ActualWidth) / 2;
                this.Top = mainWindow.Top + (mainWindow.Height - this.ActualHeight) / 2;
            }
        }

        private void self_Closing(object sender, CancelEventArgs e)
        {
            this.isClosing = true;
            if (this.selectionProvider != null)
            {
                this.selectionProvider.IsItemInfoVisible = false;
            }
            // The caller's handler is taken and the field is cleared before invoking it, so it
            // runs at most once even if Closing is raised again.
            CancelEventHandler handler = this.cancelHandler;
            if (this.cancelHandler != null)
            {
                this.cancelHandler = null;
                handler(sender, e);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void anyButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing here goes through self_Closing like any other close.
            this.Close();
        }
    }
}
