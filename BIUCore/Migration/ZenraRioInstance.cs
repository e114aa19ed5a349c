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

        /// <summary>Extracts the catalog (.nbi) of an .nba archive into the folder and returns its path.</summary>
        public string ExtractNbiFromNba(string nbaFile, string dir)
        {
            return new JobDataClass().ExtactNbiFromNba(nbaFile, dir) as string;
        }
    }
}
