using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SelleVan.Common
{
    /// <summary>
    /// The functions of the native express UI (ExpressUI.dll), which its host hands in through
    /// AMCMethods.ExpressFunc.
    /// </summary>
    public interface IExpressFunctions
    {
        bool CheckDocTypePermission(int docType, bool flag1, bool flag2, bool flag3, bool flag4, bool flag5);

        /// <summary>
        /// Shown/enabled state of the start page's menu items for the given StartPageType.
        /// </summary>
        IEnumerable<MenuItemStatus> UpdateExpressButtonStatus(int startPageType);

        /// <summary>
        /// The drives of the given kind (ExEllemexDeviceType) and media ("DISC").
        /// </summary>
        List<DeviceInfo> GetDeviceNameList(int deviceType, string mediaType);

        List<DeviceInfo> GetDeviceNameList(ExEllemexDeviceType deviceType, string mediaType);

        /// <summary>
        /// The files a packaged project (.nvc at projectPath) must copy, read from the two movies' XML.
        /// </summary>
        Collection<UsingFilesInfo> GetPackageFiles(string easyProjectXml, string advProjectXml, string projectPath);

        TitleLoadInfo GetTitleInfo();

        void SetTitleInfo(TitleLoadInfo info, bool quiet);

        bool IsImportingPPT();

        ProjectType GetProjectType();

        AVCHDMedium_Mode GetAVCHDMode();
    }
}
