namespace Ellemex.License
{
    /// <summary>Installer category a serial is stored for.</summary>
    public enum InstallerCategory
    {
        Default = 0,
    }
}
