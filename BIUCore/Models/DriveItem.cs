namespace BIUCore.Models
{
    /// <summary>
    /// A drive in a drive backup, and whether it is chosen for restore.
    /// </summary>
    public class DriveItem
    {
        public bool IsSelected { get; set; }
    }
}
