using System.Xml.Linq;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// A setting of a profile as a Profile element keeps it: in attributes named after the setting.
    /// </summary>
    public interface IProfileSetting
    {
        void Write(XElement element, string name);

        void Read(XElement element, string name);
    }
}
