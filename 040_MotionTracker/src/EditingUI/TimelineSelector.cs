/*
 * Chooses the XAML template the timeline uses for each content item, tab and track. Each selector
 * casts the bound item to its view model and looks the template up by resource key from the
 * container element. It returns null when the item or container is not of the expected type or no
 * branch matches. The header and content track selectors map the same TrackType values to
 * different keys.
 */
using SelleVan.Editing;
using SelleVan.Movie.Interface;
using System;
using System.Windows;
using System.Windows.Controls;
using MotionTracker.EditingView;


namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Data templates selector for content.
    /// </summary>
    public class VisualItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Both casts must succeed; otherwise returning null leaves WPF to use its default
            // presentation.
            var vm = item as VisualItemViewModel;
            var ele = container as FrameworkElement;

            if (vm != null && ele != null)
            {

                DataTemplate dt = null;
                // Checked before ItemType, so a transition view model is matched by its class
                // whatever its ItemType holds.
                if (vm is TransitionItemViewModel)
                {
                    // FindResource throws when the key is absent from the container's resource
                    // scope, unlike the TryFindResource call in the tab selector.
                    dt = ele.FindResource("ContentTransitionItemTemplate") as DataTemplate;
                }
                else if (vm.ItemType == ItemType.Audio)
                {
                    dt = ele.FindResource("ContentAudioItemTemplate") as DataTemplate;
                }
                else if (vm.ItemType == ItemType.Video||vm.ItemType==ItemType.Image||vm.ItemType==ItemType.MultipImage||vm.ItemType==ItemType.HeadPortrait)
                {
                    // Video, image, multi-image and head-portrait items share the video template.
                    dt = ele.FindResource("ContentVideoItemTemplate") as DataTemplate;
                }
                else if (vm.ItemType == ItemType.PlaceHolder)
                {
                    dt = ele.FindResource("ContentPlaceHolderTemplate") as DataTemplate;
                }
                else if(vm.ItemType==ItemType.Composite)
                {
                    dt = ele.FindResource("ContentCompositeItemTemplate") as DataTemplate;
                }
                // Any other ItemType leaves dt null.
                return dt;
            }
            return null;
        }
    }

    /// <summary>
    /// Data templates selector for tab items.
    /// </summary>
    public class TLTabItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container != null)
            {
                var ele = container as FrameworkElement;
                if (ele != null)
                {
                    // Every tab gets the same template; a missing key yields null instead of an
                    // exception.
                    return ele.TryFindResource("TLTabItemDataTemplate") as DataTemplate;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Data templates selector for header tracks.
    /// </summary>
    public class TimelineHeaderTracksDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var vm = item as TrackViewModel;
            var ele = container as FrameworkElement;

            if (vm != null && ele != null)
            {
                // The as cast yields null if the found resource is not a HierarchicalDataTemplate.
                HierarchicalDataTemplate dt = null;
                if (vm.Type == TrackType.Video)
                {
                    dt = ele.FindResource("HeaderVideoTrackTemplate") as HierarchicalDataTemplate;
                }
                else if (vm.Type == TrackType.Effect|| vm.Type == TrackType.Text||vm.Type==TrackType.Overlay)
                {
                    // Effect, text and overlay tracks share one header template, while the content
                    // selector treats them separately.
                    dt = ele.FindResource("HeaderEffectTrackTemplate") as HierarchicalDataTemplate;
                }
                else if(vm.Type==TrackType.Audio)
                {
                    dt = ele.FindResource("HeaderAudioTrackTemplate") as HierarchicalDataTemplate;
                }
                else if(vm.Type==TrackType.Slice)
                {
                    dt = ele.FindResource("HeaderAutoTrackingTrackTemplate") as HierarchicalDataTemplate;
                }
                return dt;
            }
            return null;
        }
    }

    /// <summary>
    /// Data templates selector for content tracks.
    /// </summary>
    public class TimelineContentTracksDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var vm = item as TrackViewModel;
            var ele = container as FrameworkElement;

            if (vm != null && ele != null)
            {
                HierarchicalDataTemplate dt = null;
                if (vm.Type == TrackType.Video)
                {
                    dt = ele.FindResource("ContentVideoTrackTemplate") as HierarchicalDataTemplate;
                }
                else if (vm.Type == TrackType.Audio)
                {
                    dt = ele.FindResource("ContentAudioTrackTemplate") as HierarchicalDataTemplate;
                }
                else if (vm.Type == TrackType.Effect || vm.Type == TrackType.Overlay)
                {
                    // IsFixedArea picks between the fixed-area and the regular effect track
                    // layout.
                    if (vm.IsFixedArea)
                    {
                        dt = ele.FindResource("FixedAreaEffectTrackTemplate") as HierarchicalDataTemplate;
                    }
                    else
                    {
                        dt = ele.FindResource("ContentEffectTrackTemplate") as HierarchicalDataTemplate;
                    }
                }
                else if(vm.Type==TrackType.Slice)
                {
                    dt= ele.FindResource("ContentAutoTrackingTrackTemplate") as HierarchicalDataTemplate;
                }
                else if(vm.Type==TrackType.Text)
                {
                    // Text tracks use the segment effect template here rather than the regular
                    // effect one.
                    dt= ele.FindResource("SegmentEffectTrackTemplate") as HierarchicalDataTemplate;
                }
                return dt;
            }
            return null;
        }
    }
}
