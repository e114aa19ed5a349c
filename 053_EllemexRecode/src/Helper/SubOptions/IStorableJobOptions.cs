/*
 * Holds the last selected device name, profile GUID and default device GUID, all as settable
 * strings.
 */
namespace Ellemex.Recode.Helper.SubOptions
{
    public interface IStorableJobOptions
    {
        string LastSelectedDeviceName { get; set; }
        string LastSelectedProfileGUID { get; set; }
        string DefaultDeviceGUID { get; set; }
    }
}
