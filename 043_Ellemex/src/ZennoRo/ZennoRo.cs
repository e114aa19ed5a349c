/*
 * Defines the contracts for a file explorer in three parts. A disposable data source builds the
 * initial list of FileExplorerData, a tree shows that list and tracks selection and checked paths,
 * and a host control offers checks, filters and loading together with summing and search events.
 * IFileTree.Host links a tree to its IUserControlFilesExplorer, and the two interfaces share
 * several of the same properties and methods.
 */
namespace ZennoRo
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using ZennoRo;
    using ZennoRo.Model;
    using ZennoRo.Shell;

    #endregion

    public interface IFileExplorerDataSource : IDisposable
    {
        #region Methods/Operators

        /// <summary>
        /// All three parameters are optional, so a call with none passes a null source, true for
        /// isShowCheckBox and a null setting.
        /// </summary>
        List<FileExplorerData> InitDefaultDataSource(object source = null, bool isShowCheckBox = true, DataFactorySetting setting = null);

        void CancelInit();

        #endregion
    }

    public interface IFileTree
    {
        #region Public Properties

        bool IsTreeViewItemExist { get; }

        bool IsNothingSelected { get; }

        bool IsSelectedAll { get; }

        /// <summary>
        /// SelectPath has a setter and SetSelectPath takes the same string, so there are two ways
        /// to change a tree's selected path.
        /// </summary>
        string SelectPath { get; set; }

        Collection<string> CheckedFileSystemEntries { get; }

        IUserControlFilesExplorer Host { get; set; }

        #endregion

        #region Public Events

        event ChosePathChangeEventHandle ChosePathChanged;

        event SelectedPathChangeEventHandle SelectedPathChange;

        event CheckedItemChangeEventHandle CheckedItemChange;

        #endregion

        #region Public Methods

        void InitTree(List<FileExplorerData> data);

        void AddData(FileExplorerData childData);

        void SetDriveFilterForInclude(List<DriveType> driveTypes);

        void SetKeywordFilterForExclude(List<string> keywords);

        void SetPathsFilterForExclude(IEnumerable<string> paths);

        void SetSelectPath(string selectPath);

        string GetSelectedPath();

        Collection<string> GetCheckedPaths();

        void ScrollToTop();

        /// <summary>
        /// The result is a bool?, so callers must handle null as well as true and false.
        /// </summary>
        bool? GetFolderCheckedStatus(string path, bool isFolder);

        void RefreshFolder(FolderInfo folder);

        void ClearAll();

        void CheckAll();

        void UnCheckAll();

        /// <summary>
        /// The single-item forms take a path and an isFolder flag, while the plural
        /// SetUnCheckedItems and SetCheckedItems take only the paths.
        /// </summary>
        void SetCheckedItem(string checkItem, bool isFolder);

        void SetUnCheckedItem(string unCheckedItem, bool isFolder);

        void SetUnCheckedItems(IEnumerable<string> allUnCheckItems);

        void SetCheckedItems(IEnumerable<string> defaultData);

        #endregion
    }

    public interface IUserControlFilesExplorer
    {
        #region Public Events

        event FilesExplorerSelectedPathChangeEventHandle FilesExplorerSelectedPathChanged;

        event FileExplorerCheckedItemChangeEventhandle FileExplorerCheckedItemChanged;

        event SumFilesChangeEventhandle SumFilesChanged;

        event FileExplorerSearchEventhandle FileExplorerSearchFinished;

        event LoadDataStartEventHandle LoadDataStart;

        event LoadDataCompletedEventHandle LoadDataCompleted;

        #endregion

        #region Public Properties

        bool IsTreeViewItemExist { get; }

        bool IsNothingSelected { get; }

        bool IsSelectedAll { get; }

        string SearchWords { get; }

        bool IsSumFiles { get; set; }

        #endregion

        #region Public Methods

        Collection<string> GetCheckedPaths();

        /// <summary>
        /// On the host, SetCheckedItems and SetCheckedItem return bool, unlike the void versions on
        /// IFileTree, and one overload adds an isSumFiles flag.
        /// </summary>
        bool SetCheckedItems(IEnumerable<string> collection);

        bool SetCheckedItems(IEnumerable<string> collection, bool isSumFiles);

        bool SumFiles(IEnumerable<string> collection, bool isChecked);

        void EnableSumFiles();

        void DisableSumFiles();

        bool SetCheckedItem(string path);

        void SetUnCheckedItems(IEnumerable<string> collection);

        void SetUnCheckedItem(string path);

        void CheckAll();

        void UnCheckAll();

        /// <summary>
        /// datas defaults to null, so LoadDataSource() with no list is a valid call.
        /// IsLoadDataFinished, declared among the methods, is a settable property.
        /// </summary>
        void LoadDataSource(List<FileExplorerData> datas = null);

        bool IsLoadDataFinished { get; set; }

        void SetExtensionFilterForInclude(List<string> extensionFilter);

        void SetDriveFilterForInclude(List<DriveType> driveTypes);

        void SetKeywordFilterForExclude(List<string> keywords);

        void SetPathsFilterForExclude(IEnumerable<string> paths);

        void SetExtension(IEnumerable<string> musicExtensions, IEnumerable<string> videoExtensions, IEnumerable<string> photoExtensions);

        IEnumerable<string> GetCheckedFilesWithFilter();

        void StartSearch(string searchWord);

        string GetSelectedPath();

        void ClearFileExplorer();

        void ShowMask();

        void HideMask();

        void RefreshFileView();

        void RefreshFileViewCheckStatus(string path = "");

        bool? GetFolderCheckedStatus(string path, bool isFolder);

        void RefreshFolder(FolderInfo folder);

        void SumAllFiles();

        void AddData(FileExplorerData childData);

        void RaiseDeviceChangedEvent();

        #endregion
    }
}
