namespace SelleVan.Common
{
    /// <summary>
    /// The kinds of disc project the host creates. The pages name the same kinds three ways
    /// (ProjectType_*, EProjectType_*, *Project); each name of a kind has the same value.
    /// </summary>
    public enum ProjectType
    {
        EProjectType_Invalid = -1,
        ProjectType_DVD = 0,
        ProjectType_MINIDVD,
        ProjectType_BDMV,
        ProjectType_AVCHD,
        ProjectType_VCD,
        ProjectType_ONEPROCESS_VCD,
        CDExpressProject,
        DVDExpressProject,
        DataBluRayProject,

        EProjectType_DVDVideo = ProjectType_DVD,
        EProjectType_MiniDVDVideo = ProjectType_MINIDVD,
        EProjectType_BluRay = ProjectType_BDMV,
        EProjectType_AVCHD = ProjectType_AVCHD,
        MiniDVDProject = ProjectType_MINIDVD,
        BDVideoProject = ProjectType_BDMV,
        AVCHDProject = ProjectType_AVCHD,
    }
}
