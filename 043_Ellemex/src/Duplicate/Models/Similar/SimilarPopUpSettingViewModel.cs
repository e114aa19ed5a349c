using System;
using Ellemex.Duplicate.Properties;

namespace Ellemex.Duplicate.Models.Similar
{
    /// <summary>
    /// The similarity thresholds of the similar view's settings popup. Load reads them from the
    /// settings; a changed value is saved and SimilarPopUpSettingPropertiesChanged asks the view
    /// to build the similar groups again.
    /// </summary>
    public class SimilarPopUpSettingViewModel : ModelBase
    {
        private float similarityWithDate;
        private float similarityWithoutDate;
        private float similarityWithDistance;

        public event EventHandler SimilarPopUpSettingPropertiesChanged;

        public float SimilarityWithDate
        {
            get { return similarityWithDate; }
            set
            {
                if (similarityWithDate != value)
                {
                    similarityWithDate = value;
                    Settings.Default.PopUpSettingSimilarityWithDate = value;
                    Changed("SimilarityWithDate");
                }
            }
        }

        public float SimilarityWithoutDate
        {
            get { return similarityWithoutDate; }
            set
            {
                if (similarityWithoutDate != value)
                {
                    similarityWithoutDate = value;
                    Settings.Default.PopUpSettingSimilarityWithoutDate = value;
                    Changed("SimilarityWithoutDate");
                }
            }
        }

        public float SimilarityWithDistance
        {
            get { return similarityWithDistance; }
            set
            {
                if (similarityWithDistance != value)
                {
                    similarityWithDistance = value;
                    Settings.Default.PopUpSettingSimilarityWithDistance = value;
                    Changed("SimilarityWithDistance");
                }
            }
        }

        /// <summary>
        /// Takes the saved values without raising SimilarPopUpSettingPropertiesChanged.
        /// </summary>
        public void Load()
        {
            similarityWithDate = Settings.Default.PopUpSettingSimilarityWithDate;
            similarityWithoutDate = Settings.Default.PopUpSettingSimilarityWithoutDate;
            similarityWithDistance = Settings.Default.PopUpSettingSimilarityWithDistance;
            NotifyPropertyChanged("SimilarityWithDate");
            NotifyPropertyChanged("SimilarityWithoutDate");
            NotifyPropertyChanged("SimilarityWithDistance");
        }

        private void Changed(string propertyName)
        {
            NotifyPropertyChanged(propertyName);
            SimilarPopUpSettingPropertiesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
