/*
 * View model for the detection options, bound through an option tab. The constructor copies the
 * similarity thresholds, the time interval and the keep-duplicate choice out of Settings.Default.
 * Bound properties then hold the edits until Apply writes the changed values back and saves them
 * through UserConfigValidation.SafeSave. The time interval is edited as a slider level from 1 to
 * 10, which the lookup table turns into the stored interval value. The keep-duplicate choice lives
 * in the current item of an enum-backed collection view.
 */
using Ellemex.Duplicate.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Ellemex.Duplicate.Helper;

namespace Ellemex.Duplicate.Controls.OptionTabs
{
    public class DetectionOptionViewModel : ModelBase, IOptionsDialog
    {
        /// <summary>
        /// Maps slider positions 1 to 10 onto the interval values that are stored in settings.
        /// Levels outside this range have no entry.
        /// </summary>
        Dictionary<int, float> TimeIntervalSliderToTime = new Dictionary<int, float>
        {
            { 1, 1 },
            { 2, 2 },
            { 3, 5 },
            { 4, 10 },
            { 5, 20 },
            { 6, 30 },
            { 7, 60 },
            { 8, 300 },
            { 9, 600 },
            { 10, 1800 }
        };

        float similarity;
        float similarityWithDistance;
        float similarityWithoutDate;
        int timeIntervalLevel;
        float timeInterval;
        ICollectionView keepDuplicateTypeView;
        KeepDuplicateType selectedDuplicateType;


        public DetectionOptionViewModel()
        {
            Load();
        }


        public float Similarity
        {
            get { return similarity; }
            set { similarity = value; NotifyPropertyChanged("Similarity"); }
        }
        public float SimilarityWithDistance
        {
            get { return similarityWithDistance; }
            set { similarityWithDistance = value; NotifyPropertyChanged("SimilarityWithDistance"); }
        }
        public float SimilarityWithoutDate
        {
            get { return similarityWithoutDate; }
            set { similarityWithoutDate = value; NotifyPropertyChanged("SimilarityWithoutDate"); }
        }

        public int TimeIntervalLevel
        {
            get { return timeIntervalLevel; }
            set
            {
                timeIntervalLevel = value;
                // The table lookup throws KeyNotFoundException for a level without an entry. For
                // example, level 7 sets TimeInterval to 60, and level 10 sets it to 1800.
                TimeInterval = TimeIntervalSliderToTime[timeIntervalLevel];
                NotifyPropertyChanged("TimeIntervalLevel");
            }
        }

        public float TimeInterval
        {
            get { return timeInterval; }
            set { timeInterval = value; NotifyPropertyChanged("TimeInterval"); }
        }

        public ICollectionView KeepDuplicateTypeView
        {
            // The view is built from the KeepDuplicateType values the first time it is read and
            // then reused. Load and Apply both go through this getter.
            get { if (keepDuplicateTypeView == null) keepDuplicateTypeView = CollectionViewExtensions.CreateViewFromEnum(typeof(KeepDuplicateType)); return keepDuplicateTypeView; }
            private set { keepDuplicateTypeView = value; }
        }

        public KeepDuplicateType SelectedDuplicateType
        {
            get { return selectedDuplicateType; }
            // Raises a change notification only when the value actually differs.
            set { if (selectedDuplicateType != value) { selectedDuplicateType = value; NotifyPropertyChanged("SelectedDuplicateType"); } }
        }
        public Window Owner
        {
            get;
            set;
        }
        #region IOptionsDialog

        /// <summary>
        /// Searches the entries in order and returns the first key whose value equals the given
        /// float exactly. It returns -1 when nothing matches, so only values that appear in the
        /// table are found.
        /// </summary>
        private int GetDicKeyByValue(Dictionary<int, float> dic, float value)
        {
            foreach (var item in dic)
            {
                if (item.Value == value)
                {
                    return item.Key;
                }
            }
            return -1;
        }

        /// <summary>
        /// Get option config from settings.
        /// </summary>
        private void Load()
        {
            // Writing the field skips the notification. If the stored value appears in the table,
            // setting TimeIntervalLevel writes the same value back through TimeInterval and
            // notifies. For example, a stored 300 gives level 8. A stored 45 has no key, so the
            // level stays 0 and the interval stays 45.
            timeInterval = Settings.Default.TimeInterval;

            int key = GetDicKeyByValue(TimeIntervalSliderToTime, timeInterval);
            if (key != -1)
            {
                TimeIntervalLevel = key;
            }
            this.Similarity = Settings.Default.PopUpSettingSimilarityWithDate;
            this.SimilarityWithDistance = Settings.Default.PopUpSettingSimilarityWithDistance;
            // This assigns the field rather than the property, so no change notification is raised
            // for SimilarityWithoutDate here.
            this.similarityWithoutDate = Settings.Default.PopUpSettingSimilarityWithoutDate;

            // Enum.Parse also accepts numeric strings that match no member, so the IsDefined check
            // is what catches them. For example, "99" parses but is not defined, so the view falls
            // back to Earliest. A name that matches no member makes Parse throw.
            KeepDuplicateType keepDuplicateType = (KeepDuplicateType)Enum.Parse(typeof(KeepDuplicateType), Settings.Default.SelectedKeepDuplicateType);
            if (Enum.IsDefined(typeof(KeepDuplicateType), keepDuplicateType))
            {
                // The selection is kept as the view's current item, which Apply reads back.
                // SelectedDuplicateType is not touched here.
                this.KeepDuplicateTypeView.MoveCurrentTo(keepDuplicateType);
            }
            else
            {
                this.KeepDuplicateTypeView.MoveCurrentTo(KeepDuplicateType.Earliest);
            }
        }

        /// <summary>
        /// Apply the option.
        /// </summary>
        public void Apply()
        {
            // Each setting is written only when it differs from the edited value. The two
            // analytics events fire only when the similarity-with-date threshold changes.
            if (Settings.Default.TimeInterval != timeInterval)
            {
                Settings.Default.TimeInterval = timeInterval;
            }
            if (Settings.Default.PopUpSettingSimilarityWithDate != similarity)
            {
                Settings.Default.PopUpSettingSimilarityWithDate = similarity;
                GAnalyticsHelper.TrackLevelOneEvent("Similarity Level", "General", "Change Similarity");
                GAnalyticsHelper.TrackLevelTwoEvent("Similarity Level", "Change similarity", "Change Similarity from Options");
            }
            if (Settings.Default.PopUpSettingSimilarityWithDistance != similarityWithDistance)
            {
                Settings.Default.PopUpSettingSimilarityWithDistance = similarityWithDistance;
            }
            if (Settings.Default.PopUpSettingSimilarityWithoutDate != similarityWithoutDate)
            {
                Settings.Default.PopUpSettingSimilarityWithoutDate = similarityWithoutDate;
            }
            // The keep-duplicate type is always written, as the name of the view's current item.
            // The cast expects that item to be a KeepDuplicateType.
            Settings.Default.SelectedKeepDuplicateType = ((KeepDuplicateType)(this.KeepDuplicateTypeView.CurrentItem)).ToString();
            // Persists every assignment made above in one save.
            UserConfigValidation.SafeSave();
        }

        /// <summary>
        /// Determine if the option can be appled.
        /// </summary>
        public bool CanApply()
        {
            // Always allows Apply; none of the edited values are checked.
            return true;
        }

        public void Revert()
        {
        }

        #endregion
    }
}
