/*
 * Supplies preferred general info for music items, with device details added through
 * DeviceInspectorHelp.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;

namespace Elnolin.Helper
{
    [ExportItemInfoInspector("GeneralInfo", MediaKind.Music)]
    public class MainMusicInfoInspector : MusicInfoInspector
    {
        /// <summary>
        /// Returning true marks this inspector as preferred over others for the same media kind.
        /// </summary>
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
