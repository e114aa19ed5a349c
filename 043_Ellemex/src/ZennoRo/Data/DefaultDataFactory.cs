/*
 * Builds the top level of a file-explorer tree from the children of the shell desktop. It creates
 * a computer node, a user-profile node and, when the setting allows, a network node. Each root
 * shell item is found by comparing its ParsingName with a constant or with a folder path, and
 * several fallback paths are tried for the user node. SetShellItem then copies a shell item's
 * path, name and icon into the matching explorer node.
 */
using ZennoRo.Shell;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;

namespace ZennoRo.Data
{
    public class DefaultDataFactory : IFileExplorerDataSource, IDisposable
    {
        /// <summary>
        /// Matched exactly against the ParsingName of the desktop's children; the computer and
        /// network root items are found only through these strings.
        /// </summary>
        private const string ComputerParsingName = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";
        private const string NetworkParsingName = "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}";

        /// <summary>
        /// 初始化数据源
        /// </summary>
        /// <returns></returns>
        public List<FileExplorerData> InitDefaultDataSource(object source = null, bool isShowCheckBox = true, DataFactorySetting setting = null)
        {
            LogHelper.Log("DeskTop shell ====>");
            DataSourceShell desktop = new DataSourceShell();
            List<DataSourceShell> rootItems = null;
            // 获取第一级节点
            try
            {
                // Returns null when the desktop's children cannot be listed or when
                // CommonProvider.IsNull reports the list, so callers must handle a null result as
                // well as a list.
                rootItems = desktop.GetSubItems();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }

            if (CommonProvider.IsNull(rootItems))
            {
                return null;
            }

            var compterShell = rootItems.FirstOrDefault(o => o.ParsingName == ComputerParsingName);
            var userProfileFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // The user node is the desktop child whose ParsingName equals the profile path. The
            // blocks below try other paths only while nothing has matched; each one logs its
            // exception and carries on.
            var userNodeShell = rootItems.FirstOrDefault(o => o.ParsingName == userProfileFolder);
            var networkShell = rootItems.FirstOrDefault(o => o.ParsingName == NetworkParsingName);

            // XP 系统找不到用户目录?
            if (userNodeShell == null)
            {
                try
                {
                    // Uses the parent of the documents folder, so C:\Users\name\Documents gives
                    // C:\Users\name.
                    userProfileFolder = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal)); // My Document
                    userNodeShell = rootItems.FirstOrDefault(o => o.ParsingName == userProfileFolder);
                }
                catch (Exception e)
                {
                    LogHelper.Log(e);
                }
            }

            // Win10 环境获取不到
            if (userNodeShell == null)
            {
                try
                {
                    // Same approach with the parent of the desktop folder: C:\Users\name\Desktop
                    // gives C:\Users\name.
                    userProfileFolder = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Desktop)); // Desktop
                    userNodeShell = rootItems.FirstOrDefault(o => o.ParsingName == userProfileFolder);

                }
                catch (Exception e)
                {
                    LogHelper.Log(e);
                }
            }

            // 尝试使用这种方法
            if (userNodeShell == null)
            {
                try
                {
                    // Last attempt: the documents folder itself rather than its parent.
                    userProfileFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal); // My Document
                    userNodeShell = rootItems.FirstOrDefault(o => o.ParsingName == userProfileFolder);
                }
                catch (Exception e)
                {
                    LogHelper.Log(e);
                }
            }

            var computerNodes = new DefaultExplorerData();
            var userNode = new DefaultExplorerData();
            var networkNode = new DefaultExplorerData();
            // A null setting falls back to DataFactorySetting.Default, whose IsEnableNetworkNode
            // decides whether the network node is built.
            if (setting == null)
            {
                setting = DataFactorySetting.Default;
            }
            List<FileExplorerData> list = new List<FileExplorerData>();
            // 计算机
            SetShellItem(computerNodes, compterShell);
            // The computer node is added even when no matching shell item was found, in which case
            // SetShellItem leaves it unfilled. It is the only root this method marks to expand at
            // start.
            computerNodes.IsComputerNodes = true;
            computerNodes.IsShowCheckBox = false;
            computerNodes.IsExpandWhenInit = true;
            computerNodes.IsComputer = true;
            list.Add(computerNodes);

            // 用户数据
            SetShellItem(userNode, userNodeShell);
            userNode.IsComputerNodes = false;
            userNode.IsShowCheckBox = false;
            // A single child flagged IsDefaultNull stands in for the real children, which this
            // method does not load; the network node gets the same placeholder.
            userNode.ChildNodes = new List<FileExplorerData>(new[] { new DefaultExplorerData() { IsDefaultNull = true } });
            list.Add(userNode);

            // 网络数据
            if (setting.IsEnableNetworkNode)
            {
                SetShellItem(networkNode, networkShell);
                networkNode.IsNetworkNodes = true;
                userNode.IsComputerNodes = false;
                networkNode.IsShowCheckBox = false;
                networkNode.ChildNodes = new List<FileExplorerData>(new[] { new DefaultExplorerData() { IsDefaultNull = true } });
                list.Add(networkNode);
            }

            LogHelper.Log("DeskTop shell <====");

            return list;
        }


        private void SetShellItem(DefaultExplorerData explorerData, DataSourceShell shell)
        {
            try
            {
                // A missing shell item leaves the node untouched.
                if (explorerData == null || shell == null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(shell.Path))
                {
                    explorerData.FullPath = shell.Path;
                }
                // ParsingName overrides Path when both are non-empty. When neither is set,
                // FullPath ends as an empty string rather than null.
                if (!string.IsNullOrEmpty(shell.ParsingName))
                {
                    explorerData.FullPath = shell.ParsingName;
                }
                if (explorerData.FullPath == null)
                {
                    explorerData.FullPath = string.Empty;
                }

                // Every node built here is marked as a folder. An exception part-way through is
                // written to Trace and leaves the node partly filled.
                explorerData.DisplayName = shell.DisplayName;
                explorerData.ShellObject = shell;
                explorerData.Icon = shell.Icon;
                explorerData.IsFolder = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// 取消初始化数据
        /// </summary>
        public void CancelInit()
        {

        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {

        }
    }
}
