/*
 * Walks the image files inside a duplicate's similar-item groups, loads each image's metadata and
 * widens the duplicate's EarlistTime and LatestTime to cover every taken time it finds. Progress
 * is exposed through static state: IsGetMetaDataFinished is false while the walk runs and true
 * once it ends. GetMetaDataFinished is raised at both points. Setting IsStopMetaData makes the
 * walk end at the next item. After a full walk, the similar view is refreshed on the UI dispatcher
 * if it is the current view.
 */
using System;
using System.Linq;
using Ellemex.DuplicateManager;

// ReSharper disable once CheckNamespace
namespace Ellemex.Duplicate.Helper
{
    public static class MetaDataManager
    {
        public static event EventHandler GetMetaDataFinished;

        public static bool IsStopMetaData { get; set; }

        public static bool IsGetMetaDataFinished { get; set; }

        public static void GetMetaDataAsyc(Duplicate duplicate)
        {
            // Raising the event while the flag is false tells listeners the walk has started. The
            // same event also marks the end, so handlers must read IsGetMetaDataFinished to tell
            // the two apart.
            IsGetMetaDataFinished = false;
            if (GetMetaDataFinished != null)
            {
                GetMetaDataFinished(null, new EventArgs());
            }
            var similarItems = duplicate.Items.OfType<SimilarDupItem>();
            var latest = duplicate.LatestTime;
            var earlist = duplicate.EarlistTime;
            if (similarItems != null && similarItems.Count() > 0)
            {
                foreach (var disItem in similarItems)
                {
                    if (disItem.Items.IsNullOrEmpty() == false)
                    {
                        foreach (var item in disItem.Items)
                        {
                            // The stop flag is checked before each file. A stop ends the walk with
                            // the finished flag set and the event raised, but without the view
                            // refresh below.
                            if (IsStopMetaData)
                            {
                                IsGetMetaDataFinished = true;
                                if (GetMetaDataFinished != null)
                                {
                                    GetMetaDataFinished(null, new EventArgs());
                                }
                                return;
                            }
                            var picItem = item as FileItem;

                            // Only FileItem entries of type Image are read; every other item is
                            // skipped.
                            if (picItem != null && picItem.Type == FileType.Image)
                            {
                                picItem.GetImageMetaData(false);
                                var date = picItem.TakenTime;

                                // TakenTime can be null, and such images leave the range
                                // unchanged. Otherwise a time later than LatestTime raises it, and
                                // a time earlier than EarlistTime lowers it.
                                if (date != null)
                                {
                                    if (date > duplicate.LatestTime)
                                    {
                                        duplicate.LatestTime = date.Value;
                                    }

                                    if (date < duplicate.EarlistTime)
                                    {
                                        duplicate.EarlistTime = date.Value;
                                    }
                                }
                            }
                        }
                    }
                }
                // The refresh is queued on Locator.UIDispatcher rather than run here. It runs only
                // when the current view reports ViewType.SimilarView and also casts to
                // SimilarView.
                Locator.UIDispatcher.BeginInvoke(new Action(() =>
                {
                    if ((Locator.GetCurrentView() as Ellemex.Duplicate.Views.IViewCommon).CurrentViewType
                         == Ellemex.Duplicate.Views.ViewType.SimilarView)
                    {
                        var similarView = Locator.GetCurrentView() as Ellemex.Duplicate.SimilarView;
                        if (similarView != null)
                        {
                            similarView.UpdateView(earlist, latest);
                        }
                    }
                }));
            }

            IsGetMetaDataFinished = true;
            if (GetMetaDataFinished != null)
            {
                GetMetaDataFinished(null, new EventArgs());
            }
        }
    }
}
