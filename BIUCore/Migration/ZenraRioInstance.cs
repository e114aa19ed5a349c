using RenviDor;

namespace BIUCore.Migration
{
    /// <summary>
    /// The old backup engine's services that the program shares.
    /// </summary>
    public class ZenraRioInstance
    {
        private static readonly ZenraRioInstance instance = new ZenraRioInstance();

        public static ZenraRioInstance Instance
        {
            get { return instance; }
        }

        /// <summary>The kind of drive the path lies on; Unknown where the path has no root or the drive cannot be read.</summary>
        public System.IO.DriveType GetDriverType(string path)
        {
            try
            {
                string root = System.IO.Path.GetPathRoot(path);
                if (string.IsNullOrEmpty(root))
                    return System.IO.DriveType.Unknown;
                if (root.StartsWith(@"\\"))
                    return System.IO.DriveType.Network;
                return new System.IO.DriveInfo(root).DriveType;
            }
            catch (System.ArgumentException)
            {
                return System.IO.DriveType.Unknown;
            }
        }

        /// <summary>Extracts the catalog (.nbi) of an .nba archive into the folder and returns its path.</summary>
        public string ExtractNbiFromNba(string nbaFile, string dir)
        {
            return new JobDataClass().ExtactNbiFromNba(nbaFile, dir) as string;
        }
    }
}
