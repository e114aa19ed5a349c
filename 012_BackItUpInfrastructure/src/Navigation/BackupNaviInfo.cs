/*
 * Holds the state handed between navigation steps while editing a backup job: a new-job flag, the
 * original job, its working copy, and a total byte count to back up. The constructor starts every
 * field empty: false, null, null, zero.
 */
using System;
using BackItUp.ConfigInfo;
using BIUCore.Models;

namespace BackItUp.Infrastructure.Navigation
{
    public class BackupNaviInfo
    {
        public BackupNaviInfo()
        {
            this.IsCreateNew = false;
            this.OriginalJob = null;
            this.TempJob = null;
            this.TotalSizeToBackup = 0;
        }
        /// <summary>
        /// 是否是创建新任务
        /// </summary>
        public bool IsCreateNew { get; set; }
        /// <summary>
        /// 原始任务，与配置文件关联
        /// </summary>
        public BackupJob OriginalJob { get; set; }
        /// <summary>
        /// 工作副本，是原始任务的克隆
        /// </summary>
        public BackupJob TempJob { get; set; }
        /// <summary>
        /// 任务总大小
        /// </summary>
        public Int64 TotalSizeToBackup { get; set; }
    }
}
