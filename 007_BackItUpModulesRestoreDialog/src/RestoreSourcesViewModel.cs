using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BackItUp.Infrastructure;
using BackItUp.Infrastructure.Navigation;
using BackItUp.Modules.Restore.Dialog;
using BIUCore.Error;
using BIUCore.Models;
using LocalFileRestore;
using LocalFileRestore.Runner;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Utilities.Common;

namespace BackItUp.Modules.Restore
{
    /// <summary>
    /// The restore step of a backup job (012's ViewController navigates here with the job): its
    /// backup set (the index in the job's data folder, read by 042's DataFileParser), the items the
    /// set holds, where they go (their original place or another folder), and the restore through
    /// 042's RunnerFactory with its progress and result. Where the job's target is not found,
    /// RedirectSourceRootDialog asks for the folder it is in now.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RestoreSourcesViewModel : ViewModelBase, INavigationAware
    {
        private RestoreData restoreData;
        private string backupSetFile;
        private bool isOriginalPlace = true;
        private string targetFolder;
        private BaseRestore runner;
        private JobError result;

        public RestoreSourcesViewModel()
        {
            Items = new ObservableCollection<RestoreFile>();
            BrowseCommand = new DelegateCommand(OnBrowse);
            StartCommand = new DelegateCommand(OnStart);
            GoBackCommand = new DelegateCommand(() => ViewController.Instance.GotoHomeView(null));
        }

        /// <summary>The index of the backup set that is restored from.</summary>
        public string BackupSetFile
        {
            get { return backupSetFile; }
            private set { SetProperty(ref backupSetFile, value, "BackupSetFile"); }
        }

        /// <summary>The items the set holds; the checked ones are restored.</summary>
        public ObservableCollection<RestoreFile> Items { get; private set; }

        public bool IsOriginalPlace
        {
            get { return isOriginalPlace; }
            set { SetProperty(ref isOriginalPlace, value, "IsOriginalPlace"); }
        }

        /// <summary>The folder the items go to where they don't go to their original place.</summary>
        public string TargetFolder
        {
            get { return targetFolder; }
            set { SetProperty(ref targetFolder, value, "TargetFolder"); }
        }

        /// <summary>The restore under way or done, with its progress and current file.</summary>
        public BaseRestore Runner
        {
            get { return runner; }
            private set { SetProperty(ref runner, value, "Runner"); }
        }

        /// <summary>How the restore or the reading of the set ended; null before.</summary>
        public JobError Result
        {
            get { return result; }
            private set { SetProperty(ref result, value, "Result"); }
        }

        public ICommand BrowseCommand { get; private set; }

        public ICommand StartCommand { get; private set; }

        public ICommand GoBackCommand { get; private set; }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Open(navigationContext.GetNavigationParameters()[StringConstant.PARAM_KEY_RESTORE_JOBUTILITY] as BackupJob);
        }

        /// <summary>Reads the job's backup set, from the folder the user points to where the job's target is gone.</summary>
        private void Open(BackupJob job)
        {
            if (job == null)
                return;
            string target = job.TargetPath;
            if (!Directory.Exists(target))
            {
                var dialog = new RedirectSourceRootDialog(string.Empty, job, Application.Current.MainWindow);
                dialog.ShowDialog();
                if (dialog.Result.DialogResult != System.Windows.Forms.DialogResult.OK)
                {
                    Show(null, ErrorCode.TargetFolderNotFound);
                    return;
                }
                target = dialog.Result.NewRootFolder;
            }
            string set = job.IsSnapshotBackup ? job.JobName : job.JobID;
            BackupSetFile = Path.Combine(target, set, set + ".nbi");
            Show(DataFileParser.Parse(BackupSetFile), ErrorCode.E_CatalogLoad_BadFormat);
        }

        /// <summary>Offers the items of the set read from its index, all checked; without a set, the error.</summary>
        public void Show(RestoreData data, ErrorCode errorWithoutData)
        {
            restoreData = data;
            Runner = null;
            Result = data == null ? new JobError { ErrorCode = errorWithoutData } : null;
            Items.Clear();
            if (data != null)
            {
                foreach (string item in data.RootFolderList)
                    Items.Add(new RestoreFile { FilePath = item, IsChecked = true });
            }
        }

        private void OnBrowse()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    TargetFolder = dialog.SelectedPath;
                    IsOriginalPlace = false;
                }
            }
        }

        /// <summary>Restores the checked items to their place or to the target folder.</summary>
        private void OnStart()
        {
            if (restoreData == null || (!IsOriginalPlace && string.IsNullOrEmpty(TargetFolder)))
                return;
            restoreData.RootFolderList = Items.Where(i => i.IsChecked).Select(i => i.FilePath).ToList();
            restoreData.TargetPath = IsOriginalPlace ? null : TargetFolder;
            Result = null;
            BaseRestore restore = RunnerFactory.GetRunner(restoreData);
            if (restore == null)
            {
                Result = new JobError { ErrorCode = ErrorCode.E_CatalogLoad_BadFormat };
                return;
            }
            restore.RestoreEndEventHandler += (sender, e) => Result = e.JobEvt.Job.Error;
            Runner = restore;
            restore.Start();
        }
    }
}
