/*
 * Supplies preferred general info for photo and video items, with device details added through the
 * shared DeviceInspectorHelp helper.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;

namespace Elnolin.Helper
{
    /// <summary>
    /// Registered once for each media kind, so photos and videos share this inspector.
    /// </summary>
    [ExportItemInfoInspector("GeneralInfo", MediaKind.Photo)]
    [ExportItemInfoInspector("GeneralInfo", MediaKind.Video)]
    public class MainPhotoVideoInfoInspector : PhotoVideoInfoInspector
    {
        public override bool IsPreferentialInspector
        {
            get
            {
                return true;
            }
        }

        protected override string AddDeviceRelatedInfo(IMediaItem item)
        {
            return DeviceInspectorHelp.AddDeviceRelatedInfo(item);
        }
    }
}
