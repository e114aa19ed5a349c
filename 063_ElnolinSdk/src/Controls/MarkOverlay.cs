/*
 * Draws a clickable mark toggle over a library item or group, switching between a marked canvas
 * and a hover canvas found in its template. A press followed by a release on the marker area flips
 * the mark: on a single item view model directly, through a markable view model's command, or
 * across every item view model in a collection group. For groups, the view models are updated at
 * once, and the matching library files then have IsFavorite written in batches of 800 on the local
 * library, each batch saved before the next one is queued. The shared static CompleteMarked event
 * is raised after each handled click and again when the batched write has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Controls
{
    [TemplatePart(Name = "PART_Visible", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_Hover", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_MarkerArea", Type = typeof(Canvas))]
    public class MarkOverlay : Control
    {
        private const string VisiblePathPart = "PART_Visible";
        private const string HoverPathPart = "PART_Hover";
        private const string MarkerAreaPart = "PART_MarkerArea";
        /// <summary>
        /// Set by a press on the marker area and cleared on each release, so a release counts only
        /// after a press there.
        /// </summary>
        private bool mouseDown;
        private bool mouseOver;
        private Canvas visiblePath;
        private Canvas hoverPath;
        private Canvas MarkerArea;

        /// <summary>
        /// Static, so one subscriber hears clicks from every overlay; it is always raised with a
        /// null sender.
        /// </summary>
        public static  event EventHandler  CompleteMarked;


        public bool IsConstruct { get; set; }

        public bool IsMarked
        {
            get { return (bool)GetValue(IsMarkedProperty); }
            set { SetValue(IsMarkedProperty, value); }
        }

        public bool IsContainerMouseOver
        {
            get { return (bool)GetValue(IsContainerMouseOverProperty); }
            set { SetValue(IsContainerMouseOverProperty, value); }
        }

        public static readonly DependencyProperty IsMarkedProperty =
            DependencyProperty.Register("IsMarked", typeof(bool), typeof(MarkOverlay),
                new UIPropertyMetadata(false, IsMarkedPropertyChanged));

        /// <summary>
        /// Lets the hosting container show the hover canvas while the pointer is over the container
        /// rather than over this control.
        /// </summary>
        public static readonly DependencyProperty IsContainerMouseOverProperty =
            DependencyProperty.Register("IsContainerMouseOver", typeof(bool), typeof(MarkOverlay),
                new UIPropertyMetadata(false, (sender, e) => ((MarkOverlay)sender).AdjustVisibility()));

        public static void IsMarkedPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var ctrl = dependencyObject as MarkOverlay;
            ctrl.AdjustVisibility();
        }

        private void AdjustVisibility()
        {
            // Does nothing until OnApplyTemplate has found both canvases.
            if (visiblePath == null || hoverPath == null)
                return;

            // Marked wins over hover: a marked item shows its marked canvas even while the pointer
            // is over it.
            if (IsMarked)
            {
                visiblePath.Visibility = Visibility.Visible;
                hoverPath.Visibility = Visibility.Hidden;
            }
            else if (mouseOver || IsContainerMouseOver)
            {
                visiblePath.Visibility = Visibility.Hidden;
                hoverPath.Visibility = Visibility.Visible;
            }
            else
            {
                visiblePath.Visibility = Visibility.Hidden;
                hoverPath.Visibility = Visibility.Hidden;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            mouseOver = true;
            AdjustVisibility();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            mouseOver = false;
            AdjustVisibility();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();           
            visiblePath = GetTemplateChild(VisiblePathPart) as Canvas;
            hoverPath = GetTemplateChild(HoverPathPart) as Canvas;
            MarkerArea = GetTemplateChild(MarkerAreaPart) as Canvas;
            if (MarkerArea != null)
            {
                // The click handlers are attached only to the marker area, so clicks elsewhere on
                // the control never toggle the mark.
                MarkerArea.MouseUp += Path_MouseUp;
                MarkerArea.MouseDown += Path_MouseDown;
                MarkerArea.MouseLeave += MarkerArea_MouseLeave;
                MarkerArea.MouseEnter += MarkerArea_MouseEnter;
            }            
            // Syncs the canvases with IsMarked values that were set before the template was
            // applied.
            AdjustVisibility();
        }

        void MarkerArea_MouseLeave(object sender, MouseEventArgs e)
        {
            AdjustVisibility();
        }

        void MarkerArea_MouseEnter(object sender, MouseEventArgs e)
        {
            AdjustVisibility();
        }

        private void Path_MouseDown(object sender, MouseButtonEventArgs e)
        {
            mouseDown = true;
        }

        private void Path_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A right button release is ignored and leaves mouseDown as it was.
            if(e.ChangedButton == MouseButton.Right)
                return;
            if (mouseDown)
            {
                // A click with no DataContext only resets the press state below.
                if (DataContext != null)
                    OnMarkPathClicked();
            }
            mouseDown = false;
            AdjustVisibility();
        }

        private static void ReportCompleteMarked()
        {
            if (CompleteMarked != null)
                CompleteMarked(null, EventArgs.Empty);
        }

        protected virtual void OnMarkPathClicked()
        {
            // The new mark state is the opposite of the control's IsMarked, not of the bound
            // item's own value.
            bool isMark = !this.IsMarked;
            LibraryItemViewModel item = DataContext as LibraryItemViewModel;
            if(item!=null)
            {
                item.SetIsMarked(isMark);
                ReportCompleteMarked();
            }
            else
            {
                ICanMarkViewModel marked = DataContext as ICanMarkViewModel;
                if (marked != null)
                {
                    // The event is raised only when the command accepts the new value.
                    if(marked.MarkCommand.CanExecute(isMark))
                    {
                        marked.MarkCommand.Execute(isMark);
                        ReportCompleteMarked();
                    }
                }
                else
                {
                    CollectionViewGroup group = DataContext as CollectionViewGroup;
                    if (group != null)
                    {
                        var items = group.Items.OfType<LibraryItemViewModel>();
                        // A group with no direct item view models is treated as a group of groups,
                        // and items are collected one level down.
                        if (items.Count() ==0)
                        {                           
                            var childGroup=group.Items.OfType<CollectionViewGroup>();
                            if (childGroup!=null)
                                items = childGroup.SelectMany(g=>g.Items.OfType<LibraryItemViewModel>());
                        }
                        if (items.Any())
                        {
                            SetMarked(items,isMark);
                        }
                        // Raised even for a group that holds no items.
                        ReportCompleteMarked();
                    }
                }
            }

        }

        private static void SetMarked(IEnumerable<LibraryItemViewModel> items, bool value)
        {
            var list = items.OfType<LibraryItemViewModel>().ToList();
            list.ForEach(item =>
                {
                    item.IsMarked = value;
                });
            // Only distinct file keys go to the library query, so items that share one file update
            // it once.
            var availableFileKeys = list.Select(item => item.FileKey).Distinct().ToList();
            // The view models change at once; the library files change later on the local
            // library's own invocation.
            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
               var qureyResult = mediaLibrary.Entities.File.Where(file => availableFileKeys.Contains(file.PKFile));
                SetMakkedInBatch(mediaLibrary,qureyResult.GetEnumerator(),800,value);

            });
            // One analytics event is sent, picked by the first kind present, checked in the order
            // audio, video, photo; a list with none of these sends nothing.
            if (list.Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Audio))
            {
                GAnalyticsHelper.TrackLevelThreeEvent("Happend Screen", "Manage Music", "Update marker for music");
            }
            else if (list.Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video))
            {
                var firstItem = list.FirstOrDefault();
                // The video subtype comes from the first item in the list, whatever its media
                // kind.
                if (firstItem is MovieItemViewModel)
                    GAnalyticsHelper.TrackLevelThreeEvent("Happend Screen", "Edit movie information", "Update marker for movies");
                else if (firstItem is EpisodeItemViewModel)
                    GAnalyticsHelper.TrackLevelThreeEvent("Happend Screen", "Edit TV Show information", "Update marker for TV Shows");
                else
                    GAnalyticsHelper.TrackLevelThreeEvent("Happend Screen", "Manage Video", "Update marker for videos");
            }
            else if (list.Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo))
            {
                GAnalyticsHelper.TrackLevelThreeEvent("Happend Screen", "Manage Photo", "Update marker for my photos");
            }
            
        }

        private static void SetMakkedInBatch(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, IEnumerator<Ellemex.Framework.MediaLibrary.File> files, int batchSize,bool value)
        {
            int processed = 0;
            // The same enumerator is carried across calls, so each call resumes where the previous
            // batch stopped.
            while(files.MoveNext())
            {
                try
                {
                    // A file that throws InvalidOperationException keeps its value but still
                    // counts toward the batch size.
                    files.Current.IsFavorite = value;
                }
                catch(InvalidOperationException)
                {
                }
                processed++;
                if(processed>=batchSize)
                {
                    break;
                }
            }
            if(processed>0)
                mediaLibrary.SaveAndStartWriteBack(StartWriteBack.StartAsync);
            // With 1700 matching files and batchSize 800 the calls handle 800, 800 and 100, and
            // the third call ends the chain; with exactly 800, a second call finds nothing, skips
            // the save and ends the chain.
            if(processed>=batchSize)
            {
                MediaLibraries.LocalLibrary.BeginInvoke(library =>
                {
                    SetMakkedInBatch(library,files,batchSize,value);
                });
            }
            else
            {
                // The enumerator is disposed only when the last, short batch is reached.
                files.Dispose();
                // The completion event is queued, not raised directly, through the dispatcher of
                // the thread running this final batch.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => { ReportCompleteMarked(); }));
            }
        }
    }
}
