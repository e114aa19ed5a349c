/*
 * Builds sorted, filtered collection views over the model's device collection. CreateView wraps
 * the collection in a new CollectionViewSource, picks one of the static filter methods from the
 * filter mode and the image-recorder flag, and sorts by SortIndex ascending. Most filters go
 * through CommonFilterPredicate, which decides image recorders by the flag alone and every other
 * device by a per-mode predicate. Because the views read the live collection, their contents
 * follow devices being added or removed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Diagnostics;

namespace Ellemex.Framework.Burn.ViewModel
{
    public class OpticalDevicesView
    {
        private ObservableCollection<OpticalDevice> _collection;
        private bool _showImageRecorder;

        internal OpticalDevicesView(IBurnModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // Keeps a reference to the provider itself, not a copy, so views see later device
            // arrivals and removals.
            this._collection = model.OpticalDevicesProvider;
        }

        private delegate bool OpticalDevicePrefilter(OpticalDevice device);

        /// <summary>
        /// param withImageRecorder true = add image Recorders to collection, false = remove image recorders from the collection
        /// </summary>
        internal ICollectionView CreateView(BurnEngine.DevicesFilterMode filterMode, bool withImageRecorder)
        {
            var deviceView = (new CollectionViewSource { Source = this._collection }).View;

            // The flag is stored but is used only by the switch below; the static filters receive
            // it as a fixed argument instead.
            _showImageRecorder = withImageRecorder;
            switch (filterMode)
            {
                case BurnEngine.DevicesFilterMode.All:
                    if ( _showImageRecorder)
                    {
                        deviceView.Filter = AllRecorderFilterWithImageRecorder;
                    }
                    else
                    {
                        deviceView.Filter = AllRecorderFilter;
                    }
                    break;

                case BurnEngine.DevicesFilterMode.RecordersOnly:
                    if (_showImageRecorder)
                    {
                        deviceView.Filter = RecorderOnlyFilterWithImageRecorder;
                    }
                    else
                    {
                        deviceView.Filter = RecorderOnlyFilter;
                    }
                    break;

                case BurnEngine.DevicesFilterMode.DVDRecordersOnly:
                    if (_showImageRecorder)
                    {
                        deviceView.Filter = DVDRecorderOnlyFilterWithImageRecorder;
                    }
                    else
                    {
                        deviceView.Filter = DVDRecorderOnlyFilter;
                    }
                    break;

                case BurnEngine.DevicesFilterMode.BDRecordersOnly:
                    if (_showImageRecorder)
                    {
                        deviceView.Filter = BDRecorderOnlyFilterWithImageRecorder;
                    }
                    else
                    {
                        deviceView.Filter = BDRecorderOnlyFilter;
                    }
                    break;


                case BurnEngine.DevicesFilterMode.ReadOnlyDevicesOnly:

                    if (_showImageRecorder)
                    {
                        deviceView.Filter = ReadOnlyDevicesFilterWithImageRecorder;
                    }
                    else
                    {
                        deviceView.Filter = ReadOnlyDevicesFilter;
                    }
                    break;

                case BurnEngine.DevicesFilterMode.ImageRecorderOnly:
                    deviceView.Filter = ImageRecorderOnly;
                    break;
                // Not reached for any defined mode; for any other value the view keeps no filter
                // and shows every device.
                default:
                    Trace.TraceInformation("[OpticalDevicesView:CreateView] Returning unfiltered devices view!");
                    break;
            }

            // Sorting uses the SortIndex property by name. An ImageRecorder has SortIndex 27, so
            // it appears after devices with lower indexes.
            deviceView.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
            return deviceView;
        }

        /// <summary>
        /// Image recorders bypass the prefilter entirely. For example, an ImageRecorder has
        /// IsReadOnly false, yet ReadOnlyDevicesFilterWithImageRecorder still shows it because its
        /// flag is true. Null items are always rejected.
        /// </summary>
        private static bool CommonFilterPredicate(object obj, OpticalDevicePrefilter prefilter, bool showImageRecorder)
        {
            if (obj == null)
            {
                return false;
            }

            OpticalDevice device = obj as OpticalDevice;

            if (device.IsImageRecorder == true)
            {
                return showImageRecorder;
            }
            else
            {
                return prefilter(device);
            }
        }

        public static bool RecorderOnlyFilter(object obj)
        {
            return CommonFilterPredicate(obj, (device) => { return device.IsRecorder == true; }, false);
        }

        public static bool RecorderOnlyFilterWithImageRecorder(object obj)
        {
            return CommonFilterPredicate(obj, (device) => { return device.IsRecorder == true; }, true);
        }

        public static bool DVDRecorderOnlyFilter(object obj)
        {
            return CommonFilterPredicate(obj, (device) => { return device.IsDVDRecorder == true; }, false);
        }

        public static bool DVDRecorderOnlyFilterWithImageRecorder(object obj)
        {
            return CommonFilterPredicate(obj, (device) => { return device.IsDVDRecorder == true; }, true);
        }

        public static bool BDRecorderOnlyFilter(object obj)
        {
            return CommonFilterPredicate(obj, (device) => { return device.IsBDRecorder == true; }, false);
        }
        
        public static bool BDRecorderOnlyFilterWithImageRecorder(object obj)
        {
            return CommonFilterPredicate(obj, (device) => { return device.IsBDRecorder == true; }, true);
        }

        public static bool ReadOnlyDevicesFilter(object obj)
        {
             return CommonFilterPredicate(obj, (device) => { return device.IsReadOnly == true; }, false);
        }

        public static bool ReadOnlyDevicesFilterWithImageRecorder(object obj)
        {
             return CommonFilterPredicate(obj, (device) => { return device.IsReadOnly == true; }, true);
        }

        public static bool AllRecorderFilter(object obj)
        {
             return CommonFilterPredicate(obj, (device) => { return true; }, false);
        }

        /// <summary>
        /// Accepts every non-null item without calling CommonFilterPredicate, which gives the same
        /// result as that method with an always-true prefilter and the flag set to true.
        /// </summary>
        public static bool AllRecorderFilterWithImageRecorder(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes only items whose IsImageRecorder is true. Unlike the other filters, it does not
        /// go through CommonFilterPredicate.
        /// </summary>
        public static bool ImageRecorderOnly(object obj)
        {
            OpticalDevice device = obj as OpticalDevice;

            return device.IsImageRecorder == true;
        }
    }
}
