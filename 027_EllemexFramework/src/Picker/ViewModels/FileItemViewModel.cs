/*
 * Wraps a file or folder data model for display, exposing its name, URI, folder flag and icons and
 * forwarding the data model's change notifications. A file's display name has its extension
 * removed, while a folder keeps its full name. A constructor that fails, including on a null data
 * model, traces the error and leaves an item whose IsValid is false.
 */
namespace Ellemex.Framework.Picker.ViewModels
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Windows.Media;
	using Ellemex.Framework.Picker.DataModel;

	internal class FileItemViewModel : NotifyPropertyChangedImpl
	{
		internal FileItemViewModel(FileItemDataModel dataModel, FolderItemViewModel parentItem)
		{
			try
			{
				if (dataModel == null)
				{
					throw new ArgumentNullException("dataModel");
				}

				this.DataModel = dataModel;
				this.Parent = parentItem;

				this.DisplayName = dataModel.IsFolder ? this.DataModel.DisplayName : Path.GetFileNameWithoutExtension(this.DataModel.DisplayName);

				this.DataModel.PropertyChanged += this.DataModel_PropertyChanged;
			}
			catch (Exception ex)
			{
				Trace.TraceInformation(ex.ToString());
			}
		}

		public FileItemDataModel DataModel { get; protected set; }

		public bool IsValid
		{
			get { return this.DataModel != null; }
		}

		public FolderItemViewModel Parent { get; protected set; }

		public string DisplayName { get; set; }

		public string Extension
		{
			get
			{
				// Asserts that the item is not a folder; when there is no data model it returns an
				// empty string.
				Trace.Assert(!this.IsFolder);

				return Path.GetExtension(this.DataModel != null ? this.DataModel.DisplayName : string.Empty);
			}
		}

		public Uri Uri
		{
			get { return this.DataModel == null ? null : this.DataModel.Uri; }
		}

		public bool IsFolder
		{
			get { return this.DataModel != null && this.DataModel.IsFolder; }
		}

		public ImageSource SmallIcon
		{
			get
			{
				if (this.DataModel != null)
				{
					// For a folder the instance is treated as a FolderItemViewModel so the open
					// icon can be shown while IsOpen is true.
					if (this.IsFolder && ((FolderItemViewModel)this).IsOpen)
					{
						return this.DataModel.SmallIconOpen;
					}

					return this.DataModel.SmallIcon;
				}

				return null;
			}
		}

		private void DataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Forwards a change only when this object's runtime type has a property with the same
			// name, so data model properties that are not exposed here are dropped.
			if (TypeDescriptor.GetProperties(this).Find(e.PropertyName, false) != null)
			{
				this.ReportPropertyChanged(e);
			}
		}

		public override string ToString()
		{
			return this.DisplayName;
		}
	}
}
