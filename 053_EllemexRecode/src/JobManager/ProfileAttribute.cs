using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// One setting of a profile: its value (<see cref="ID"/>) and, in a master profile, the values
    /// that the profile allows.
    /// </summary>
    public class ProfileAttribute<T> : INotifyPropertyChanged, IProfileSetting
    {
        private T _id;
        private List<T> _supportedIDs = new List<T>();

        public ProfileAttribute()
        {
        }

        public ProfileAttribute(T id)
        {
            _id = id;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An attribute stands for its value where a value is compared.
        /// </summary>
        public static implicit operator T(ProfileAttribute<T> attribute)
        {
            return attribute == null ? default(T) : attribute.ID;
        }

        public virtual T ID
        {
            get { return _id; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_id, value))
                {
                    _id = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// The values the profile allows for this setting.
        /// </summary>
        public List<T> SupportedIDs
        {
            get { return _supportedIDs; }
            set { _supportedIDs = value ?? new List<T>(); }
        }

        /// <summary>
        /// The allowed values as list items (caption, licence state).
        /// </summary>
        public IEnumerable<ProfileAttributeItem<T>> SupportedItems
        {
            get { return _supportedIDs.Select(ProfileAttributeItem<T>.Create).ToList(); }
        }

        /// <summary>
        /// Takes the value and the allowed values of another attribute.
        /// </summary>
        public virtual void CopyFrom(ProfileAttribute<T> other)
        {
            if (other == null)
            {
                return;
            }
            _supportedIDs = new List<T>(other._supportedIDs);
            ID = other.ID;
        }

        /// <summary>
        /// Keeps the value in the attribute of the given name (empty when unset).
        /// </summary>
        public virtual void Write(XElement element, string name)
        {
            element.SetAttributeValue(name, (object)ID ?? "");
        }

        /// <summary>
        /// Takes the value from the attribute of the given name; a missing or unreadable attribute leaves it.
        /// </summary>
        public virtual void Read(XElement element, string name)
        {
            var attribute = element.Attribute(name);
            try
            {
                if (attribute != null)
                {
                    ID = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(attribute.Value);
                }
            }
            catch (Exception)
            {
                // An unreadable value leaves the setting as it is.
            }
        }

        public virtual bool IsEqualTo(ProfileAttribute<T> other)
        {
            return other != null && EqualityComparer<T>.Default.Equals(_id, other._id);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
