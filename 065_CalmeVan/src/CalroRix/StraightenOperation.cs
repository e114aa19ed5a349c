using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows;
using ImageProcessLib;

namespace CalroRix
{
    /// <summary>
    /// A straighten operation.
    /// </summary>
    public class StraightenOperation : ImageEditOperation, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the straighten.
        /// </summary>
        /// <value>
        /// The straighten.
        /// </value>
        public double Straighten
        {
            // Angle in degrees; the setter places no range limit on it.
            get { return straighten; }
            set
            {
                if (straighten != value)
                {
                    straighten = value;
                    // The notification is queued on the UI dispatcher and runs after the setter
                    // returns.
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>{
                        ReportPropertyChanged("Straighten");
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
            // True only when the angle is exactly zero, the default of a new instance.
            get { return Equals(nullOperation); }
        }

        /// <summary>
        /// Initializes a new instance of the CalroRix.StraightenOperation class.
        /// </summary>
        public StraightenOperation() : base() { }

        /// <summary>
        /// Initializes a new instance of the CalroRix.StraightenOperation class.
        /// </summary>
        /// <param name="other">The copy from.</param>
        private StraightenOperation(StraightenOperation other):base(){

            straighten = other.straighten;
        }

        /// <summary>
        /// Creates operation.
        /// </summary>
        /// <param name="image">The image to act on.</param>
        /// <returns>
        /// The new operation.
        /// </returns>
        protected override INMImageOperation CreateOperation(INMImageManager image){

            // A zero angle produces no operation, so null is returned.
            if (straighten != nullOperation.straighten)
            {
                var rotateOperation = (INMImageOperationRotateFlip)
                    OperationFactory.CreateOperation("Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}");
                // Converts degrees to radians; for example, 90 degrees gives π/2, about 1.5708.
                rotateOperation.RotateDegree = straighten / 180.0 * Math.PI;
                // The Any option allows rotation by arbitrary angles, not only quarter turns.
                rotateOperation.RotateOption = ImageProcess_RotateOption.ImageProcess_RotateOption_Any;
                return rotateOperation;
            }

            return null;
        }
        /// <summary>
        /// Creates copy from.
        /// </summary>
        /// <returns>
        /// The new copy.
        /// </returns>
        public StraightenOperation CreateCopy()
        {
            return new StraightenOperation(this);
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
            if(PropertyChanged != null)
            {
                // IsNullOperation is raised alongside because it depends on the angle.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                PropertyChanged(this, new PropertyChangedEventArgs("IsNullOperation"));
            }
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
        public bool Equals(StraightenOperation obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            return this.straighten == obj.straighten;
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
            return Equals(obj as StraightenOperation);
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
            return Equals(other as StraightenOperation);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current Object.
        /// </returns>
        public override int GetHashCode()
        {
            // Agrees with Equals, since both compare only the angle.
            return this.straighten.GetHashCode();
        }

        /// <summary>
        /// The null operation.
        /// </summary>
        private static readonly StraightenOperation nullOperation = new StraightenOperation();

        /// <summary>
        /// The straighten.
        /// </summary>
        private double straighten;
    }
}
