/*
 * Holds the state handed between navigation steps while editing a sync job: a new-job flag, the
 * original job and its working copy. The constructor starts these as false and nulls.
 */
using BackItUp.ConfigInfo;
using BIUCore.Models;

namespace BackItUp.Infrastructure.Navigation
{
    public class SyncNaviInfo
    {
        public SyncNaviInfo()
        {
            this.IsCreateNew = false;
            this.OriginalJob = null;
            this.TempJob = null;
        }

        /// <summary>
        /// 是否是创建新任务
        /// </summary>
        public bool IsCreateNew { get; set; }
        /// <summary>
        /// 原始任务，与配置文件关联
        /// </summary>
        public SyncJob OriginalJob { get; set; }
        /// <summary>
        /// 工作副本，是原始任务的克隆
        /// </summary>
        public SyncJob TempJob { get; set; }
    }
}
