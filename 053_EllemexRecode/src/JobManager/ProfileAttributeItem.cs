using System;
using System.Collections.Generic;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// A value of a profile setting as a list shows it: its caption and, for encoders, its licence
    /// state. One item is kept per value (<see cref="dict"/>), so the licence state set once holds
    /// for every list.
    /// </summary>
    public class ProfileAttributeItem<T>
    {
        public static readonly Dictionary<T, ProfileAttributeItem<T>> dict = new Dictionary<T, ProfileAttributeItem<T>>();

        private string _caption;

        private ProfileAttributeItem(T id)
        {
            ID = id;
        }

        public static ProfileAttributeItem<T> Create(T id)
        {
            lock (dict)
            {
                ProfileAttributeItem<T> item;
                if (!dict.TryGetValue(id, out item))
                {
                    item = new ProfileAttributeItem<T>(id);
                    dict.Add(id, item);
                }
                return item;
            }
        }

        public T ID { get; private set; }

        public string Caption
        {
            get
            {
                if (_caption != null)
                {
                    return _caption;
                }
                var value = ID as Enum;
                return value != null ? value.GetLocalizedDescription() : Convert.ToString(ID);
            }
            set { _caption = value; }
        }

        public RecodeLimitationState LicenseLim { get; set; }

        public bool IsBlocked { get; set; }

        public override string ToString()
        {
            return Caption;
        }
    }
}
