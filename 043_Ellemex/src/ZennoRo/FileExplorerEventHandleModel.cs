/*
 * Declares the delegate types for the file explorer's events, which pass paths, checked items,
 * drive changes and file and folder totals to handlers.
 */
using System.Collections.Generic;
using ZennoRo.Model;

namespace ZennoRo
{
    public delegate void ChosePathChangeEventHandle(string chosePath);
    public delegate void LoadDataStartEventHandle();
    public delegate void LoadDataCompletedEventHandle();
    /// <summary>
    /// isChecked is a bool?, so a handler can receive null as well as true or false.
    /// </summary>
    public delegate void CheckedItemChangeEventHandle(FileExplorerData checkedItemPath, bool? isChecked);
    public delegate void FileExplorerCheckedItemChangeEventhandle();
    public delegate void ContextMenuAddToCleanItemClickEventHandle(List<FolderInfo> folderInfos);
    public delegate void FileExplorerSearchEventhandle(object parms);
    public delegate void SelectedPathChangeEventHandle(FileExplorerData SelectedData);
    public delegate void DriveChangedEventhandler(List<string> drives, bool isAdd);
    public delegate void ShellChangedEventhandler(string parsingName);
    public delegate void FilesExplorerSelectedPathChangeEventHandle(string SelectedPath);
    public delegate void SumFilesChangeEventhandle(long FilesCount, long FoldersCount, long Size, bool isFinished);
}
