/*
 * View model for one picker entry. It wraps a FileItemDataModel and its parent folder view model,
 * and shows file names without their extension. It picks the open or closed icon, and forwards the
 * model's PropertyChanged only for names this view model also exposes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Media;
using Ellemex.Framework.Picker.DataModel;
using File = System.IO.File;
using Path = System.IO.Path;

namespace Ellemex.Framework.Picker.ViewModels
{
	internal class FileItemViewModel : NotifyPropertyChangedImpl
	{
		internal FileItemViewModel(FileItemDataModel dataModel, FolderItemViewModel parentItem)
		{
			// Any failure, including a null model, is traced rather than thrown, which leaves an
			// instance whose IsValid is false.
			try
			{
				if (dataModel == null)
				{
					throw new ArgumentNullException("dataModel");
				}
				DataModel = dataModel;
				Parent = parentItem;
				// Files drop their extension, so "report.pdf" is shown as "report"; folder names
				// are kept whole.
				DisplayName = dataModel.IsFolder
					? DataModel.DisplayName
					: Path.GetFileNameWithoutExtension(DataModel.DisplayName);

				// wire up the events
				DataModel.PropertyChanged += DataModel_PropertyChanged;
			}
			catch (Exception e)
			{
				Trace.TraceInformation(e.ToString());
			}
		}

		public FileItemDataModel DataModel { get; protected set; }

		public bool IsValid
		{
			get { return DataModel != null; }
		}

		public FolderItemViewModel Parent { get; protected set; }

		public String DisplayName { get; set; }

		public String Extension
		{
			get
			{
				Trace.Assert(!IsFolder);
				return Path.GetExtension(DataModel != null ? DataModel.DisplayName : String.Empty);
			}
		}

		public Uri Uri
		{
			get
			{
				if (DataModel == null) return null;
				return DataModel.Uri;
			}
		}

		public Boolean IsFolder
		{
			get { return DataModel != null && DataModel.IsFolder; }
		}

		public ImageSource SmallIcon
		{
			get
			{
				if (DataModel != null)
				{
					// Folder items are expected to be FolderItemViewModel instances here; IsOpen
					// decides between the open and closed icon.
					if (IsFolder && ((FolderItemViewModel)this).IsOpen)
						return DataModel.SmallIconOpen;
					return DataModel.SmallIcon;
				}
				return null;
			}
		}

		private void DataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// GetProperties(this) inspects the runtime type, so properties of a subclass also
			// count. The match is case-sensitive, and a model property with no same-named property
			// here is not forwarded.
			if (TypeDescriptor.GetProperties(this).Find(e.PropertyName, false) != null)
			{
				ReportPropertyChanged(e);
			}
		}

		public override String ToString()
		{
			return DisplayName;
		}
	}
}
