/*
 * Duplicate group that can show a place name for its GPS Position when SimilarMode is
 * "Similar.Location". While the place is still null, reading Place starts a background lookup, and
 * this happens at most five times per instance. The lookup result arrives through the Place
 * setter, which raises a change notice so the bound view reads it again.
 */
using System;
using System.Xml.Serialization;
using Ellemex.Duplicate.Helper;
using Ellemex.DuplicateManager;
using System.Threading.Tasks;

namespace Ellemex.Duplicate
{
    public class SimilarDupItem : DupItem
    {
        /// <summary>
        /// Set while a lookup runs, so the Place getter does not start a second lookup at the same
        /// time.
        /// </summary>
        bool isGettingInfo;
        public SimilarDupItem() : base() { } 

        public Tuple<double,double> Position { get; set; }

        /// <summary>
        /// async void returns to the getter at once. Exceptions inside the task are traced rather
        /// than propagated.
        /// </summary>
        private async void GetGPSPlace()
        {
            if (!IsShowPlaceInfo)
                return;
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    if (Position != null)
                    {
                        if (!isGettingInfo)
                        {
                            isGettingInfo = true;
                            try
                            {
                                // Passes Item1 and Item2 of Position to SearchPlace in that order.
                                Place = PlaceHelper.SearchPlace(Position.Item1, Position.Item2);
                            }
                            finally
                            {
                                isGettingInfo = false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            });
        }

        public String SimilarMode { get; set; }

        public bool IsShowPlaceInfo
        {
            get { return SimilarMode == "Similar.Location"; }
        }

        private GPSPlace place;

        public GPSPlace Place
        {
            get
            {
                // Each read that finds no place and no running lookup uses one attempt. A lookup
                // that returns null still counts, so after five such reads Place stays null.
                if (place == null)
                {
                    if(tryTimes > 0)
                    {
                        if (IsShowPlaceInfo)
                        {
                            if (!isGettingInfo)
                            {
                                GetGPSPlace();
                                tryTimes--;
                            }
                        }
                    }
                }
                return place;
            }
            set
            {
                place = value;
                NotifyPropertyChanged("Place");
            }
        }

        /// <summary>
        /// Lookup attempts left for this instance.
        /// </summary>
        int tryTimes = 5;
    }
}
