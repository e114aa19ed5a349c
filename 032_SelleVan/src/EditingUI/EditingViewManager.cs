using System.Collections.Generic;
using System.Windows.Controls;
using SelleVan.Common;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// Loads the editing view into the editing page and hands it what the start page or the command
    /// line prepared: files to import, the AVCHD source to import from.
    /// </summary>
    public class EditingViewManager
    {
        private EditViewModel _editViewModel;
        private EditingView _view;
        private Border _host;
        private ProgressDlg _progressDialog;
        private readonly List<string> _preAddedFiles = new List<string>();

        public EditViewModel EditViewModel
        {
            get
            {
                if (_editViewModel == null)
                {
                    _editViewModel = new EditViewModel();
                }
                return _editViewModel;
            }
        }

        /// <summary>
        /// The theme id (-themeid:) or media path that came with the pre-added files.
        /// </summary>
        public string PreAddedTag { get; private set; }

        public int AVCHDType { get; private set; }

        public int AVCHDDiskId { get; private set; }

        /// <summary>
        /// Files to import when the next movie load starts (StartMovieLoad).
        /// </summary>
        public void SetPreAddedFiles(IEnumerable<string> files, string tag)
        {
            _preAddedFiles.Clear();
            if (files != null)
                _preAddedFiles.AddRange(files);
            PreAddedTag = tag;
        }

        /// <summary>
        /// Source of the next AVCHD import (AVCHDMode); None with disk 0 ends it.
        /// </summary>
        public void SetAVCHDType(int type, int diskId)
        {
            AVCHDType = type;
            AVCHDDiskId = diskId;
        }

        /// <summary>
        /// The movie has been created: the pre-added files go into its library, once.
        /// </summary>
        public void StartMovieLoad()
        {
            if (_preAddedFiles.Count > 0)
            {
                var files = new List<string>(_preAddedFiles);
                _preAddedFiles.Clear();
                EditViewModel.ImportFiles(files);
            }
        }

        public void LoadEditingView(Border host)
        {
            UnloadEditingView();
            _view = new EditingView { DataContext = EditViewModel };
            _host = host;
            _host.Child = _view;
        }

        public void UnloadEditingView()
        {
            if (_host != null && _host.Child == _view)
            {
                _host.Child = null;
            }
            _host = null;
            _view = null;
        }

        /// <summary>
        /// Modal: returns when CloseProgressDialog closes it (work queued on the dispatcher before
        /// the call runs while it is shown).
        /// </summary>
        public void ShowProgressDialog(bool canCancel, bool isDeterminate)
        {
            if (_progressDialog != null)
                return;
            _progressDialog = new ProgressDlg(canCancel)
            {
                DataContext = new ProgressEventViewModel<int>(0, 100)
                {
                    IsCancelEnabled = canCancel,
                    IsIndeterminate = !isDeterminate
                }
            };
            _progressDialog.IsFinished = false;
            _progressDialog.ShowDialog();
        }

        public void CloseProgressDialog()
        {
            if (_progressDialog != null)
            {
                _progressDialog.IsFinished = true;
                _progressDialog.Close();
                _progressDialog = null;
            }
        }

        /// <summary>
        /// The window is closing: the view leaves the page and the preview stops.
        /// </summary>
        public void ExitUI()
        {
            if (_editViewModel != null)
            {
                _editViewModel.PreviewViewModel.MainPlayback.Pause();
            }
            UnloadEditingView();
            CloseProgressDialog();
        }
    }
}
