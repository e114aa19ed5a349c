/*
 * Holds the descriptive data of a slideshow theme: name, label, category, intro and outro flags
 * and durations, and thumbnail and video URIs. Name, TemplateLabel and Category raise
 * PropertyChanged when their value actually changes. Only TemplateLabel has a public setter, so
 * derived types fill in the rest.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Elnolin.DataModel
{
    /// Prefabricated theme for a Slideshow. No particular media are specified here.
    public class SlideshowTheme : INotifyPropertyChanged
    {
        
        private string category;
        private string name;
        private string templateLabel;


        /// <summary>
        /// These auto-properties raise no PropertyChanged, so bound views won't see later changes
        /// to them.
        /// </summary>
        public bool HasIntroText { get; protected set; }
        public bool HasOutroText { get; protected set; }
        public TimeSpan IntroDuration { get; protected set; }
        public TimeSpan OutroDuration { get; protected set; }
        public Uri ThumbnailUri { get; protected set; }
        public Uri VideoUri { get; protected set; }

        /// Invariant name of the theme.
        public string Name
        {
            get { return name; }
            protected set
            {
                // Reassigning an equal string raises no event, so listeners hear only real
                // changes.
                if (name != value)
                {
                    name = value;
                    ReportPropertyChanged("Name");
                }
            }
        }

        /// Label of the theme.
        public string TemplateLabel
        {
            get { return templateLabel; }
            set {
                if (templateLabel != value)
                {
                    templateLabel = value;
                    ReportPropertyChanged("TemplateLabel");
                }
            }
        }

        /// Category for a group of Themes.
        public string Category
        {
            get { return category; }
            protected set {
                if (category != value)
                {
                    category = value;
                    ReportPropertyChanged("Category");
                }
            }
        }

        /// <summary>
        /// Empty here; derived themes can override it to reload localized text.
        /// </summary>
        public virtual void RefreshLocalization()
        {
        }

        #region INotifyPropertyChanged
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        void ReportPropertyChanged(string propertyName)
        {
            // Invoking an event with no subscribers would throw NullReferenceException.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    
    }
}
