using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// An adjust image operation.
    /// </summary>
    public class AdjustImageOperation : ImageEditOperation, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the add flash amount.
        /// </summary>
        /// <value>
        /// The add flash amount, between 0 and 1.
        /// </value>
        public double AddFlash
        {
            // Reads the field directly, so the value is current even before the queued change
            // notification has run.
            get { return addFlash; }
            set
            {
                // Out-of-range values throw before the field changes, so the operation keeps its
                // previous value.
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                // Setting the same value raises no notification, which keeps repeated slider
                // updates from flooding listeners.
                if (addFlash != value)
                {
                    addFlash = value;
                    // The notification is queued on the application dispatcher, so listeners run
                    // later on the UI thread, not inside this setter; Application.Current must
                    // exist when this runs.
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>{
                        ReportPropertyChanged("AddFlash");
                        }));
                }
            }
        }

        /// <summary>
        /// Gets or sets the color tone.
        /// </summary>
        /// <value>
        /// The color tone, between -1 and 1.
        /// </value>
        public double ColorTone
        {
            get { return colorTone; }
            set
            {
                if (value < -1.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                // Equal values are skipped, so no notification is queued for them.
                if (colorTone != value)
                {
                    colorTone = value;
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>{
                        ReportPropertyChanged("ColorTone");
                        }));
                }
            }
        }

        /// <summary>
        /// Gets or sets the reduce backlight amount.
        /// </summary>
        /// <value>
        /// The reduce backlight amount, between 0 and 1.
        /// </value>
        public double ReduceBacklight
        {
            get { return reduceBacklight; }
            set
            {
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (reduceBacklight != value)
                {
                    reduceBacklight = value;
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>{
                        ReportPropertyChanged("ReduceBacklight");
                        }));
                }
            }
        }

        /// <summary>
        /// Gets or sets the saturation.
        /// </summary>
        /// <value>
        /// The saturation, between -1 and 1.
        /// </value>
        public double Saturation
        {
            get { return saturation; }
            set
            {
                // The equality test runs before the range check here, so setting an out-of-range
                // value equal to the stored one would not throw; since the field only ever holds
                // in-range values, the result matches the other setters.
                if (saturation != value)
                {
                    if (value < -1.0 || value > 1.0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    saturation = value;
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>{
                        ReportPropertyChanged("Saturation");
                        }));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is null operation.
        /// </summary>
        /// <value>
        /// true if this instance is null operation, false if not.
        /// </value>
        public bool IsNullOperation
        {
            // True when all four amounts equal the defaults of a freshly built instance, which are
            // all zero.
            get { return Equals(nullOperation); }
        }

        /// <summary>
        /// Initializes a new instance of the CalroRix.AdjustImageOperation class.
        /// </summary>
        public AdjustImageOperation() : base() { }

        /// <summary>
        /// Initializes a new instance of the CalroRix.AdjustImageOperation class.
        /// </summary>
        /// <param name="other">The copy from.</param>
        private AdjustImageOperation(AdjustImageOperation other) : base()
        {
            // Copies the fields directly, bypassing the setters, so no range checks run and no
            // notifications are queued for the new instance.
            addFlash = other.addFlash;
            colorTone = other.colorTone;
            reduceBacklight = other.reduceBacklight;
            saturation = other.saturation;
        }

        /// <summary>
        /// Creates operation.
        /// </summary>
        /// <param name="image">The image to act on.</param>
        /// <returns>
        /// The new operation, or null if nothing is adjusted.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image)
        {
            // Holds up to one effect per amount; effects are added in a fixed order of flash,
            // backlight, tone, then saturation.
            var operations = new List<INMImageOperation>(4);

            // Only amounts that differ from the null operation produce an effect, so a zero amount
            // adds nothing to the chain.
            if (addFlash != nullOperation.addFlash)
            {
                var flashEffect = (INMImageEffectLightAdjustment)
                    EffectsFactory.CreateEffect("Image.Effect.Light.Adjustment.{0EB7F27F-4198-422e-A2DB-A54045D2C7CC}");
                flashEffect.Brightness = addFlash;
                operations.Add(flashEffect);
            }

            // Flash and backlight both use the light adjustment effect, so each gets its own
            // instance to keep their settings apart.
            if (reduceBacklight != nullOperation.reduceBacklight)
            {
                var backlightEffect = (INMImageEffectLightAdjustment)
                    EffectsFactory.CreateEffect("Image.Effect.Light.Adjustment.{0EB7F27F-4198-422e-A2DB-A54045D2C7CC}");
                // Backlight reduction is applied as negative brightness; for example, 0.4 becomes
                // a brightness of -0.4.
                backlightEffect.Brightness = -reduceBacklight;
                operations.Add(backlightEffect);
            }

            if (colorTone != nullOperation.colorTone)
            {
                var toneEffect = (INMImageEffectWarmCool)
                    EffectsFactory.CreateEffect("Image.Effect.Warm.Cool.{8EF91A79-84E4-4fa2-B330-6600DDCBC3DF}");
                toneEffect.Ratio = colorTone;
                operations.Add(toneEffect);
            }

            if (saturation != nullOperation.saturation)
            {
                var saturationEffect = (INMImageEffectHSL)
                    EffectsFactory.CreateEffect("Image.Effect.HSL.{6FA90AE1-A60F-42d8-9446-027A91CF91F3}");
                saturationEffect.Saturation = saturation;
                operations.Add(saturationEffect);
            }

            // When every amount is at its default there is nothing to apply, and null is returned
            // instead of an empty combination.
            if (operations.Count == 0)
            {
                return null;
            }

            // The combination runs the collected effects as a single operation, in the order they
            // were added.
            var combination = (INMImageOperationCombination)OperationFactory.CreateOperation("Image.Operation.Combination.{EDF3BACA-B427-4b78-BC7B-408814E6AF2D}");
            foreach (var operation in operations)
            {
                combination.AddOperation(operation);
            }

            return combination;
        }

        /// <summary>
        /// Creates copy from.
        /// </summary>
        /// <returns>
        /// The new copy.
        /// </returns>
        public AdjustImageOperation CreateCopy()
        {
            return new AdjustImageOperation(this);
        }

        /// <summary>
        /// Event queue for all listeners interested in PropertyChanged events.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event queue for all listeners interested in Changed events.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Report property changed.
        /// </summary>
        /// <param name='propertyName'>
        /// The property name.
        /// </param>
        private void ReportPropertyChanged(string propertyName)
        {
            // The IsNullOperation notification is only raised together with a property change,
            // because it is derived from all four amounts.
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                PropertyChanged(this, new PropertyChangedEventArgs("IsNullOperation"));
            }
            // Changed is raised even when there are no PropertyChanged listeners.
            if(Changed != null)
            {
                Changed(this,EventArgs.Empty);
            }
        }

        /// <summary>
        /// Compares the given object to the current object.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>
        /// True if the objects are equal, false if not.
        /// </returns>
        public bool Equals(AdjustImageOperation obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            return this.addFlash == obj.addFlash && this.colorTone == obj.colorTone
                && this.reduceBacklight == obj.reduceBacklight && this.saturation == obj.saturation;
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>
        /// true if the specified Object is equal to the current Object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as AdjustImageOperation);
        }

        /// <summary>
        /// Determines whether the specified CalroRix.ImageEditOperation is equal to the
        /// current Object.
        /// </summary>
        /// <param name="other">The CalroRix.ImageEditOperation to compare with the current object.</param>
        /// <returns>
        /// true if the specified CalroRix.ImageEditOperation is equal to the current
        /// object; otherwise, false.
        /// </returns>
        public override bool Equals(ImageEditOperation other)
        {
            return Equals(other as AdjustImageOperation);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current Object.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash comes from the sum of the four amounts, so instances with equal fields
            // always hash the same; different settings with the same sum also collide, which
            // equality still tells apart.
            return (this.addFlash + this.colorTone + this.reduceBacklight + this.saturation).GetHashCode();
        }

        /// <summary>
        /// The null operation.
        /// </summary>
        private static readonly AdjustImageOperation nullOperation = new AdjustImageOperation();

        /// <summary>
        /// The add flash amount.
        /// </summary>
        private double addFlash;

        /// <summary>
        /// The reduce backlight amount.
        /// </summary>
        private double reduceBacklight;

        /// <summary>
        /// The color tone.
        /// </summary>
        private double colorTone;

        /// <summary>
        /// The saturation.
        /// </summary>
        private double saturation;
    }
}
