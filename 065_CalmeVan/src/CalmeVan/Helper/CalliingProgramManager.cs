using System;
using System.Collections.ObjectModel;
using System.Linq;
using CalmeVan.Models;

namespace CalmeVan.helper
{
    /// <summary>
    /// The programs that have handed pictures to this one in this session; the "export to" menu
    /// lists them. A program is listed once, by its launch path or URI; its latest details are kept.
    /// </summary>
    public class CalliingProgramManager
    {
        private static readonly CalliingProgramManager instance = new CalliingProgramManager();

        public static CalliingProgramManager Instance
        {
            get { return instance; }
        }

        public ObservableCollection<CallingProgramInfo> CallingPrograms { get; } = new ObservableCollection<CallingProgramInfo>();

        public void AddCallingProgramInfo(CallingProgramInfo info)
        {
            if (info == null || string.IsNullOrEmpty(info.LaunchPathOrUri))
                return;

            var known = CallingPrograms.FirstOrDefault(p => string.Equals(p.LaunchPathOrUri, info.LaunchPathOrUri, StringComparison.OrdinalIgnoreCase));
            if (known != null)
            {
                CallingPrograms[CallingPrograms.IndexOf(known)] = info;
                return;
            }
            CallingPrograms.Add(info);
        }
    }
}
