/*
 * Holds a straightening angle in degrees that an editor can bind to and apply as a rotation by any
 * angle. Setting Straighten stores the value at once but posts the change notices to the
 * application dispatcher, which raises PropertyChanged and Changed later. Equality and hashing use
 * only the angle, and IsNullOperation relies on that to tell an untouched edit from a real one.
 */
using ImageProcessLib;
using Ellemex.Library;
using Elnolin.Sdk.Helper;
using System;
using System.ComponentModel;
using System.Windows;

namespace Elnolin.Helper
{
  [Serializable]
  [LocalizableDescription("IDS_DLGMODIFYIMAGE_STRAIGHTEN2")]
  public class StraightenOperation : ImageEditOperation, INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public event EventHandler Changed;

    /// <summary>
    /// Default instance with a zero angle, kept as the value that IsNullOperation compares against.
    /// </summary>
    private static readonly StraightenOperation nullOperation = new StraightenOperation();
    private double straighten;

    public double Straighten
    {
      get
      {
        return this.straighten;
      }
      set
      {
        if (this.straighten == value)
          return;
        this.straighten = value;
        // The notices are queued on the application dispatcher, so listeners receive them after
        // the setter returns, not during it.
        Application.Current.Dispatcher.BeginInvoke(new Action(() => this.ReportPropertyChanged("Straighten")), Array.Empty<object>());
      }
    }

    public bool IsNullOperation
    {
      get
      {
        // Goes through Equals, so this is true whenever the angle is zero, not only for the static
        // instance.
        return object.Equals(StraightenOperation.nullOperation, this);
      }
    }

    public StraightenOperation()
    {
    }

    /// <summary>
    /// Copies only the angle; event subscribers stay with the source object.
    /// </summary>
    private StraightenOperation(StraightenOperation other)
    {
      this.straighten = other.straighten;
    }

    public StraightenOperation CreateCopy()
    {
      return new StraightenOperation(this);
    }

    protected override INMImageOperation CreateOperation(INMImageManager image)
    {
      // The angle is in degrees; a zero angle makes no operation and leaves the picture as it is.
      if (this.straighten == 0)
        return null;
      var operation = (INMImageOperationRotateFlip) ImageEditOperation.OperationFactory.CreateOperation("Image.Operation.Rotate.Flip.{2A33412F-2989-43e5-BA1A-BE26DD8CB621}");
      // Converts degrees to radians, so an angle of 90 gives 90 / 180 × π = π/2.
      operation.RotateDegree = this.straighten / 180.0 * Math.PI;
      operation.RotateOption = ImageProcess_RotateOption.ImageProcess_RotateOption_Any;
      return operation;
    }

    private void ReportPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        // Raised as well because IsNullOperation is worked out from the same angle.
        this.PropertyChanged(this, new PropertyChangedEventArgs("IsNullOperation"));
      }
      // Changed is raised even when PropertyChanged has no subscribers.
      if (this.Changed == null)
        return;
      this.Changed(this, EventArgs.Empty);
    }

    public bool Equals(StraightenOperation obj)
    {
      if (obj == null)
        return false;
      if (object.ReferenceEquals(this, obj))
        return true;
      return this.straighten == obj.straighten;
    }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as StraightenOperation);
    }

    public override bool Equals(ImageEditOperation other)
    {
      return this.Equals(other as StraightenOperation);
    }

    /// <summary>
    /// Hashes the same single field that Equals compares, so instances that are equal get equal
    /// hash codes.
    /// </summary>
    public override int GetHashCode()
    {
      return this.straighten.GetHashCode();
    }
  }
}
