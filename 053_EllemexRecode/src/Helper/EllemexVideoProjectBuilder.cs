using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ellemex.License;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Hands the media of the jobs to the maker's video editor: the editor is started with the
    /// media type to build and the jobs' source files. Nothing happens when the editor is not
    /// installed or there is no media.
    /// </summary>
    public static class EllemexVideoProjectBuilder
    {
        public static bool Launch(IEnumerable<JobVMBase> jobs, TargetMediaType targetType)
        {
            string editorPath = Utils.GetEllemexApplicationPath(EllemexApplicationId.EllemexApp_SelleVan);
            var files = jobs == null
                ? new List<string>()
                : jobs.Where(job => job != null && job.Job != null && !string.IsNullOrEmpty(job.Job.MediaSourcePath))
                      .Select(job => job.Job.MediaSourcePath).Distinct().ToList();
            if (string.IsNullOrEmpty(editorPath) || files.Count == 0)
            {
                return false;
            }
            string arguments = "/target:" + targetType + " " + string.Join(" ", files.Select(file => "\"" + file + "\""));
            Process.Start(editorPath, arguments);
            return true;
        }
    }
}
