/*
 * Wraps the external dialog host calls in the modal overlay of UiModalTransparentDialog and
 * converts their results into FileDialogResult. Each call passes a force-close check that is true
 * once no host session, counted host or FileDialogHost process remains; the overlay then closes
 * early and returns Ok=false with null Paths.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SelleVan.Common
{
    /// <summary>
    /// 文件对话框统一服务:外置宿主(FileDialogHost.exe,COM 兼容)。
    /// </summary>
    public static class FileDialogService
    {
       
        /// <summary>
        /// multiSelect picks TryShowMultiAsync, which returns every path, over TryShowAsync, which
        /// returns at most one.
        /// </summary>
        public static async Task<FileDialogResult> OpenFileAsync(
            string filter,
            string initialDirectory,
            bool multiSelect,
            string title = null,
            string fileName = null)
        {
            Func<Task<FileDialogResult>> operation = async () =>
            {
                var req = new DialogHostClient.DialogRequest
                {
                    Mode = DialogHostClient.DialogMode.Open,
                    Filter = filter,
                    InitialDirectory = initialDirectory,
                    FileName = fileName,
                    Title = title,
                    MultiSelect = multiSelect
                };

                DialogHostClient.DialogHostResult r;
                if (multiSelect)
                    r = await DialogHostClient.TryShowMultiAsync(req);
                else
                    r = await DialogHostClient.TryShowAsync(req);
                return new FileDialogResult
                {
                    Ok = r.Ok,
                    Paths = r.SelectedPaths
                };
            };

            // The overlay evaluates this only after its 2 s grace period, while the operation is
            // still running.
            Func<bool> shouldForceClose = () => !DialogHostClient.IsDialogHostLikelyRunning();
            return await UiModalTransparentDialog.RunWithModalOverlayAsync(
                operation,
                shouldForceClose,
                new FileDialogResult { Ok = false, Paths = null });
        }

        /// <summary>
        /// 打开"保存"对话框(由外置宿主完成)。
        /// </summary>
        public static async Task<FileDialogResult> SaveFileAsync(
            string filter,
            string initialDirectory,
            string fileName,
            string defaultExt,
            string title = null)
        {
            // Always single-select; the host receives the default extension only when it is
            // non-empty.
            Func<Task<FileDialogResult>> operation = async () =>
            {
                var req = new DialogHostClient.DialogRequest
                {
                    Mode = DialogHostClient.DialogMode.Save,
                    Filter = filter,
                    InitialDirectory = initialDirectory,
                    FileName = fileName,
                    DefaultExt = defaultExt,
                    Title = title,
                    MultiSelect = false
                };

                var r = await DialogHostClient.TryShowAsync(req);
                return new FileDialogResult { Ok = r.Ok, Paths = r.SelectedPaths };
            };

            Func<bool> shouldForceClose = () => !DialogHostClient.IsDialogHostLikelyRunning();
            return await UiModalTransparentDialog.RunWithModalOverlayAsync(
                operation,
                shouldForceClose,
                new FileDialogResult { Ok = false, Paths = null });
        }

        /// <summary>
        /// Paths is null on failure or forced close, and may be an empty array from the
        /// multi-select path.
        /// </summary>
        public sealed class FileDialogResult
        {
            public bool Ok { get; set; }
            public string[] Paths { get; set; }
        }

        /// <summary>
        /// 方便调用方只处理首选路径的场景。
        /// </summary>
        public static string FirstPathOrNull(FileDialogResult r)
        {
            // Returns null for a null result, null Paths or an empty array.
            if (r == null) return null;
            var arr = r.Paths;
            if (arr == null) return null;
            return arr.FirstOrDefault();
        }
    }
}
