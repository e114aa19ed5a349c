using System;
using System.Linq;
using System.Xml.Linq;
using Ellemex.Recode.Utilities;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// A profile setting chosen from an enum whose values stand for numbers (sizes in MB, frame
    /// rates in 1/1000 fps, resolutions as width*10000+height). Setting <see cref="ID"/> sets
    /// <see cref="NumValue"/> to the value's number; for a value that stands for an entered number
    /// (Undefined, Special, Custom) the caller sets <see cref="NumValue"/> after it.
    /// </summary>
    public class ProfileEnumAttribute<T> : ProfileAttribute<T> where T : struct
    {
        private int _numValue;

        public ProfileEnumAttribute()
        {
        }

        public ProfileEnumAttribute(T id)
            : base(id)
        {
            _numValue = Convert.ToInt32(id);
        }

        public override T ID
        {
            get { return base.ID; }
            set
            {
                base.ID = value;
                NumValue = Convert.ToInt32(value);
            }
        }

        public int NumValue
        {
            get { return _numValue; }
            set
            {
                if (_numValue != value)
                {
                    _numValue = value;
                    OnPropertyChanged("NumValue");
                }
            }
        }

        /// <summary>
        /// The lowest and highest number the profile allows; both 0 when it sets no range.
        /// </summary>
        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        /// <summary>
        /// The value brought into the range the profile allows.
        /// </summary>
        public int GetValueWithinAllowedRange(int value)
        {
            if (MinValue == 0 && MaxValue == 0)
            {
                return value;
            }
            return Math.Max(MinValue, Math.Min(MaxValue, value));
        }

        public override void CopyFrom(ProfileAttribute<T> other)
        {
            base.CopyFrom(other);
            var enumAttribute = other as ProfileEnumAttribute<T>;
            if (enumAttribute != null)
            {
                NumValue = enumAttribute.NumValue;
                MinValue = enumAttribute.MinValue;
                MaxValue = enumAttribute.MaxValue;
            }
        }

        /// <summary>
        /// Keeps the number too, in the attribute of the name followed by "Num".
        /// </summary>
        public override void Write(XElement element, string name)
        {
            base.Write(element, name);
            element.SetAttributeValue(name + "Num", NumValue);
        }

        public override void Read(XElement element, string name)
        {
            base.Read(element, name);
            NumValue = element.GetIntAttribute(name + "Num", NumValue);
        }

        public override bool IsEqualTo(ProfileAttribute<T> other)
        {
            var enumAttribute = other as ProfileEnumAttribute<T>;
            return base.IsEqualTo(other) && (enumAttribute == null || enumAttribute.NumValue == NumValue);
        }
    }
}
