/*
 * Wraps a FileItemDataModel for the picker. It fixes a display name at construction, exposes the
 * data model's URI, folder flag and icons, and re-raises the data model's PropertyChanged events
 * for property names it also declares. Any failure during construction, including a null data
 * model, is only traced. DataModel is then left null, so IsValid is false and the derived
 * properties return null or false.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Media;
using Ellemex.Framework.Picker.DataModel;

namespace Ellemex.Framework.Picker.ViewModels
{
    internal class FileItemViewModel : NotifyPropertyChangedImpl
    {
        #region Construction

        internal FileItemViewModel(FileItemDataModel dataModel,
                                   FolderItemViewModel parentItem)
        {
            try
            {
                if (dataModel == null) throw new ArgumentNullException("dataModel");
                DataModel = dataModel;
                Parent = parentItem;
                // Folders keep their full name, while files drop the extension, so report.txt is
                // shown as report.
                DisplayName = dataModel.IsFolder
                                  ? DataModel.DisplayName
                                  : Path.GetFileNameWithoutExtension(DataModel.DisplayName);
                DataModel.PropertyChanged += DataModel_PropertyChanged;
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
            }
        }
        #endregion

        #region Properties

        public FileItemDataModel DataModel { get; protected set; }

        public Boolean IsValid { get { return DataModel != null; } }

        public FolderItemViewModel Parent { get; protected set; }

        public String DisplayName  { get; set; }

        /// <summary>
        /// Only for not folder items;
        /// Extension of this item, empty string otherwise.
        /// </summary>
        public String Extension
        {
            get
            {
                // Callers must not ask a folder for its extension. For report.txt this returns
                // .txt.
                Trace.Assert(!IsFolder);
                return Path.GetExtension(DataModel != null ? DataModel.DisplayName : String.Empty);
            }
        }

        public Uri Uri { get { return DataModel != null ? DataModel.Uri : null; } }

        public Boolean IsFolder { get { return DataModel != null && DataModel.IsFolder; } }

        public ImageSource SmallIcon 
        {
            get
            {
                if (DataModel != null)
                {
                    // Relies on every folder item being a FolderItemViewModel, whose IsOpen
                    // chooses the open-folder icon.
                    if (IsFolder && ((FolderItemViewModel)this).IsOpen)
                        return DataModel.SmallIconOpen;
                    else
                        return DataModel.SmallIcon;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region Event Handlers
        private void DataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards only names that match a public property of this object, case-sensitively,
            // so data model changes to other names are dropped.
            if (TypeDescriptor.GetProperties(this).Find(e.PropertyName, false) != null)
                ReportPropertyChanged(e);
        }
        #endregion

        #region Overrides of Object
        public override String ToString()
        {
            return DisplayName;
        }
        #endregion
    }
}
