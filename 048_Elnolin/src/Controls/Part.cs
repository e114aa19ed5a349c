using System.ComponentModel;

namespace Elnolin.Controls
{
	/// <summary>
	/// One part of a text input: the value it stands for (<see cref="DataValue"/>) and the text it shows
	/// (<see cref="DisplayValue"/>).
	/// </summary>
	/// <typeparam name="T">The type of the value.</typeparam>
	public abstract class Part<T> : INotifyPropertyChanged
	{
		private T internalDataValue;
		private string internalDisplayValue;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets or sets the value stored in this entry.
		/// </summary>
		public abstract T DataValue { get; set; }

		/// <summary>
		/// Gets or sets the value which is displayed by this entry.
		/// </summary>
		public abstract string DisplayValue { get; set; }

		/// <summary>
		/// The stored value; setting it reports <see cref="DataValue"/> as changed.
		/// </summary>
		protected T InternalDataValue
		{
			get { return internalDataValue; }
			set
			{
				internalDataValue = value;
				OnPropertyChanged("DataValue");
			}
		}

		/// <summary>
		/// The shown text; setting it reports <see cref="DisplayValue"/> as changed.
		/// </summary>
		protected string InternalDisplayValue
		{
			get { return internalDisplayValue; }
			set
			{
				if (internalDisplayValue != value)
				{
					internalDisplayValue = value;
					OnPropertyChanged("DisplayValue");
				}
			}
		}

		protected void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
