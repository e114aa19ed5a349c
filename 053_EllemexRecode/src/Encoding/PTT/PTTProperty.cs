/*
 * Wraps one named property of a profile property container as a typed encoder property. The
 * constructor reads the supported and read-only flags once, and Value then reads and writes
 * through Convert and ConvertBack, which subclasses override to change how raw container values
 * map to T. Restriction, range and allowed values are fetched from the container the first time
 * any of them is read, and kept in a CurrentCache for the life of the wrapper.
 * PttProfilePropertyWrapper fetches a profile's video and general containers, falling back to a
 * substitute container when either lookup throws.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using Ellemex.Framework.Toolkit;

using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// RefreshCurrentValues sets SupportedRange only for a range restriction and SupportedValues
    /// only for a list; the other one stays null.
    /// </summary>
    public class CurrentCache<T>
    {
        public PropertyRestriction Restriction { get; set; }
        public SupportedValueRange<T> SupportedRange { get; set; }
        public List<T> SupportedValues { get; set; }

        public CurrentCache()
        {
            Restriction = PropertyRestriction.Unrestricted;
        }
    }

    public class PttEncoderProperty<T> : EncoderPropertyBase<T>
    {
        #region Fields

        protected string _propName;
        protected INMProfilePropertyContainer _container;
        protected CurrentCache<T> _currentValues;
        #endregion

        #region Help Functions

        protected virtual T Convert(object value)
        {
            // An unboxing cast succeeds only when the container hands back exactly a boxed T, so a
            // boxed int read through a long-typed property throws InvalidCastException; the int
            // and bool subclasses override this with System.Convert calls.
            return (T)value;
        }

        protected virtual object ConvertBack(T value)
        {
            return value;
        }
        #endregion

        #region Help methods

        private void RefreshCurrentValues()
        {
            // The cache is filled once, so later changes to the allowed values in the container
            // are not seen by this wrapper.
            if (_currentValues != null)
                return;

            _currentValues = new CurrentCache<T>();
            // An unsupported property keeps the Unrestricted default, with no range and no list.
            if (IsSupported)
            {
                INMProfilePropertyValues values = _container.get_CurrentValues(_propName);
                switch (values.RestrictionType)
                {
                    case "RestrictionType.List":
                        _currentValues.Restriction = PropertyRestriction.List;
                        _currentValues.SupportedValues = new List<T>();

                        INMVariantList list = values.ValueList;
                        // A null list leaves SupportedValues empty rather than null.
                        if (list != null)
                            for (int i = 0; i < list.Count; i++)
                                _currentValues.SupportedValues.Add(Convert(list.get_ValueByIndex(i)));
                        break;

                    case "RestrictionType.Range":
                        _currentValues.Restriction = PropertyRestriction.Range;
                        _currentValues.SupportedRange = new SupportedValueRange<T>(
                                Convert(values.Min),
                                Convert(values.Max),
                                Convert(values.Alignment));
                        break;

                    case "RestrictionType.Infinite":
                        _currentValues.Restriction = PropertyRestriction.Unrestricted;
                        break;

                    // An unknown restriction string marks the property unsupported, which from
                    // then on also makes Value return default(T) and ignore writes.
                    default:
                        _currentValues.Restriction = PropertyRestriction.Unrestricted;
                        IsSupported = false;
                        break;
                }
            }
        }

        #endregion

        #region Constructor

        public PttEncoderProperty(INMProfilePropertyContainer container, string propertyName)
        {
            _propName = propertyName;
            _container = container;

            IsSupported = _container.get_IsPropertySupported(_propName);
            // Read-only is asked only for a supported property, so an unsupported one reports
            // false.
            IsReadOnly = IsSupported && _container.get_IsPropertyReadOnly(_propName);
        }
        #endregion

        #region Implementation IEncoderProperty

        public override T Value
        {
            get
            {
                T val = default(T);
                // Only COMException is caught, logged and answered with default(T); a failure
                // inside Convert still propagates.
                try
                {
                    if (IsSupported)
                        val = Convert(_container.get_PropertyValue(_propName));
                }
                catch (COMException)
                {
                    // workaround for NLE-861, NLE-866
                    Logger.Error("COM Error --> Could not retrieve Value for propname: " + _propName.ToString());
                }
                return val;
            }

            set
            {
                // Writes to an unsupported or read-only property are dropped without notice.
                if (IsSupported && !IsReadOnly)
                {
                    _container.set_PropertyValue(_propName, ConvertBack(value));
                }
            }
        }

        public override PropertyRestriction Restriction
        {
            get
            {
                RefreshCurrentValues();
                return _currentValues.Restriction;
            }
        }

        public override SupportedValueRange<T> SupportedRange
        {
            get
            {
                RefreshCurrentValues();
                return _currentValues.SupportedRange;
            }
        }

        public override IEnumerable<T> SupportedValues
        {
            get
            {
                RefreshCurrentValues();
                return _currentValues.SupportedValues;
            }
        }
        #endregion
    }

    public class PttProfilePropertyWrapper
    {
        public INMProfilePropertyContainer VideoPropertyContainer { get; private set; }

        public INMProfilePropertyContainer GeneralPropertyContainer { get; private set; }

        /// <summary>
        /// index picks the video stream's container; the general container does not depend on it.
        /// </summary>
        public PttProfilePropertyWrapper(INMTranscoderProfileGeneric profile, int index = 0)
        {
            try
            {
                VideoPropertyContainer = profile.get_VideoPropertyContainer(index);
            }
            catch (Exception)
            {
                VideoPropertyContainer = new PttFakeProfilePropertyContainer();
            }

            try
            {
                GeneralPropertyContainer = profile.PropertyContainer;
            }
            catch (Exception)
            {
                GeneralPropertyContainer = new PttFakeProfilePropertyContainer();
            }
        }
    }
}
