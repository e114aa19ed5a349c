// Stand-in for the functions of the video editor's native express UI (ExpressUI.dll), which 032 reaches through
// AMCMethods.ExpressFunc (App.OnStartup sets it once AMCInit has run). A document type is permitted when the licence
// grants the limitation that the start page pairs with it (the licence engine here refuses every one). The disc drives
// are this machine's optical drives, each taken as reader and recorder; no capture device is seen. The title is the
// one the program last set. The express UI's disc projects and PowerPoint import are native commands that don't reach
// this class, so there is no disc project type and no import running.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ellemex.License;
using SelleVan.Common;

namespace ExpressUI
{
    public class ExpressFunctions : IExpressFunctions
    {
        private TitleLoadInfo _title;

        public bool CheckDocTypePermission(int docType, bool flag1, bool flag2, bool flag3, bool flag4, bool flag5)
        {
            // The doc types of DocTypePermission: 4 DVD-Video, 6 mini DVD, 5/8/10 DVD-VR, 9 movie, 11 Blu-ray, 14 AVCHD.
            LicenseLimitationId limitation;
            switch (docType)
            {
                case 4:
                case 6:
                    limitation = LicenseLimitationId.LI_NER_NEROKERNEL_DVD;
                    break;
                case 5:
                case 8:
                case 10:
                    limitation = LicenseLimitationId.LicenseLim_NV_VR_DiscEditing_Authoring;
                    break;
                case 9:
                    limitation = LicenseLimitationId.LicenseLim_NV_VideoEditing;
                    break;
                case 11:
                    limitation = LicenseLimitationId.LI_NER_NEROKERNEL_BRDV;
                    break;
                case 14:
                    limitation = LicenseLimitationId.LI_NER_NEROKERNEL_AVCHD;
                    break;
                default:
                    return false;
            }
            return LicenseHelper.GetLimitationGlobalValue(limitation) > 0;
        }

        /// <summary>
        /// The same answer for every start page: saving and exporting need a title, recording to a disc a recorder.
        /// </summary>
        public IEnumerable<MenuItemStatus> UpdateExpressButtonStatus(int startPageType)
        {
            bool hasTitle = _title != null;
            bool hasRecorder = GetDeviceNameList(ExEllemexDeviceType.Device_Recorder, "DISC").Count > 0;
            return new[]
            {
                Status(MenuItemID.Capture, false),
                Status(MenuItemID.CaptureToHardDisk, hasRecorder),
                Status(MenuItemID.Export, hasTitle),
                Status(MenuItemID.Save, hasTitle),
                Status(MenuItemID.SaveAs, hasTitle),
                Status(MenuItemID.EditAuthoringProject, false),
                Status(MenuItemID.BurnAgain, false),
                Status(MenuItemID.BlueRay, hasRecorder && CheckDocTypePermission(11, true, false, false, false, false)),
                Status(MenuItemID.EditableDVD, hasRecorder && CheckDocTypePermission(10, true, false, false, false, false)),
            };
        }

        private static MenuItemStatus Status(MenuItemID id, bool enable)
        {
            return new MenuItemStatus { ID = id, Show = true, Enable = enable };
        }

        public List<DeviceInfo> GetDeviceNameList(int deviceType, string mediaType)
        {
            return GetDeviceNameList((ExEllemexDeviceType)deviceType, mediaType);
        }

        public List<DeviceInfo> GetDeviceNameList(ExEllemexDeviceType deviceType, string mediaType)
        {
            var devices = new List<DeviceInfo>();
            if (deviceType == ExEllemexDeviceType.Device_Recorder || deviceType == ExEllemexDeviceType.Device_CD_DVD_Reader)
            {
                foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.CDRom))
                {
                    devices.Add(new DeviceInfo { DeviceName = drive.Name.TrimEnd('\\'), DriveLetter = drive.Name[0] });
                }
            }
            return devices;
        }

        /// <summary>
        /// The files the movies use (the engine project's Object paths), each once, with its copy beside the package
        /// file; a second file of the same name is numbered.
        /// </summary>
        public Collection<UsingFilesInfo> GetPackageFiles(string easyProjectXml, string advProjectXml, string projectPath)
        {
            var files = new Collection<UsingFilesInfo>();
            string folder = Path.GetDirectoryName(projectPath);
            foreach (string xml in new[] { easyProjectXml, advProjectXml }.Where(x => !string.IsNullOrEmpty(x)))
            {
                foreach (XAttribute path in XDocument.Parse(xml.TrimStart('\uFEFF')).Descendants("Object").Attributes("path"))
                {
                    string source = path.Value;
                    if (source.Length == 0 || files.Any(f => string.Equals(f.OriFilePath, source, StringComparison.OrdinalIgnoreCase)))
                        continue;
                    string target = Path.Combine(folder, Path.GetFileName(source));
                    for (int n = 2; files.Any(f => string.Equals(f.NewFilePath, target, StringComparison.OrdinalIgnoreCase)); n++)
                        target = Path.Combine(folder, Path.GetFileNameWithoutExtension(source) + " (" + n + ")" + Path.GetExtension(source));
                    files.Add(new UsingFilesInfo { OriFilePath = source, NewFilePath = target });
                }
            }
            return files;
        }

        public TitleLoadInfo GetTitleInfo()
        {
            return _title;
        }

        public void SetTitleInfo(TitleLoadInfo info, bool quiet)
        {
            _title = info;
        }

        public bool IsImportingPPT()
        {
            return false;
        }

        public ProjectType GetProjectType()
        {
            return ProjectType.EProjectType_Invalid;
        }

        public AVCHDMedium_Mode GetAVCHDMode()
        {
            return AVCHDMedium_Mode.AVCHDMedium_Mode_Invalid;
        }
    }
}
