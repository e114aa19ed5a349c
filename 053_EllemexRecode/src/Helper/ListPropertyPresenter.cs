using System;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// One choice of a profile as a list: the value is the edited (base) profile's, and a new value
    /// is written to it, handed to the encoder where the encoder supports it, and reported.
    /// </summary>
    public class ListPropertyPresenter<T>
    {
        private readonly ProfileAttribute<T> _base;
        private readonly IEncoderProperty<T> _encoderProperty;
        private readonly Action<T> _changed;

        private ListPropertyPresenter(ProfileAttribute<T> baseAttribute, IEncoderProperty<T> encoderProperty, Action<T> changed)
        {
            _base = baseAttribute;
            _encoderProperty = encoderProperty;
            _changed = changed;
        }

        public static ListPropertyPresenter<T> Create(ProfileAttribute<T> master, ProfileAttribute<T> baseAttribute, IEncoderProperty<T> encoderProperty, Action<T> changed)
        {
            return new ListPropertyPresenter<T>(baseAttribute ?? master, encoderProperty, changed);
        }

        public T Value
        {
            get { return _base.ID; }
            set
            {
                if (Equals(_base.ID, value))
                {
                    return;
                }
                _base.ID = value;
                if (_encoderProperty != null)
                {
                    _encoderProperty.SetValueIfSupported(value);
                }
                if (_changed != null)
                {
                    _changed(value);
                }
            }
        }
    }
}
