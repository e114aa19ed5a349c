/*
 * Chooses and builds the parser for a restore file. GetDataFormat classifies the file, first by
 * its extension and otherwise by the text of its second line. GetDataFileParser maps that
 * DataVersion to one concrete BaseNbiFileParser subclass, passing the path, data folder and
 * data-file flag straight through. It then writes the chosen version to the parser's DataVer,
 * which each parser's Parse copies into RestoreData.Version. Only a null or empty path leaves the
 * version Unknown, and in that case no parser is built.
 */
using RenviDor;
using System.Text;
using System;
using BIUCore.Migration;
using Alphaleonis.Win32.Filesystem;
using BackItUp.NLogger;

namespace LocalFileRestore
{
    public  enum DataVersion
    {
        Unknown = 0,
        OldStructFormat =1, 
        BackupCatalog = 2, 
        Rework = 3,
        DriveBackup = 4,
        Current = 5,
        /// <summary>
        /// CURRENTVERION shares value 5 with Current, so both names compare equal and the switch
        /// below handles them as the same case.
        /// </summary>
        CURRENTVERION = Current,
        THREEINTHREE = 6,
        THREEPOINTTWO = 7,
    }
}

namespace LocalFileRestore.Model
{
    public class DataFileParserFactory
    {
        static DataVersion GetDataFormat(string filePath)
        {
            DataVersion  dataVersion = DataVersion.Unknown;

            if (string.IsNullOrEmpty(filePath))
                return dataVersion;

            string fileExtention = Path.GetExtension(filePath);
            // The comparison ignores case, so ".NJI" matches too. Files with the .nji or .nda
            // extension are classified without being opened.
            if (string.Compare(fileExtention, ".nji", true) == 0)
            {
                dataVersion = DataVersion.Current;
                return dataVersion;
            }

            if (string.Compare(fileExtention, ".nda", true) == 0)
            {
                dataVersion = DataVersion.DriveBackup;
                return dataVersion;
            }

            // Nothing here catches exceptions, so a file that cannot be opened or read makes this
            // method, and GetDataFileParser, throw.
            using (System.IO.StreamReader sr = File.OpenText(filePath, System.Text.Encoding.UTF8))
            {
                // The first line is read and discarded, whatever it holds; only the second line
                // decides between BackupCatalog and Rework. For example, a second line of "<job
                // Name=..." gives Rework, because the prefix test ignores case.
                string s = sr.ReadLine();
                if (s != null)
                {
                    s = sr.ReadLine();
                    if (s != null)
                    {
                        if (s.StartsWith("<BackupCatalog>", StringComparison.OrdinalIgnoreCase))
                        {
                            dataVersion = DataVersion.BackupCatalog;
                        }
                        else if (s.StartsWith("<Job ", StringComparison.OrdinalIgnoreCase))
                        {
                            dataVersion = DataVersion.Rework;
                        }
                    }
                }

                // A file with fewer than two lines, or with any other second line, falls back to
                // OldStructFormat. A readable file therefore never comes back Unknown.
                if (dataVersion == DataVersion.Unknown)
                {
                    dataVersion = DataVersion.OldStructFormat; ;
                }

                sr.Close();
            }
            return dataVersion;
        }

        public BaseNbiFileParser GetDataFileParser(string filePath, string dataFolder, bool isDataFile)
        {
            LogHelper.DefaultLogger.DebugFormat("GetDataFileParser:filePath:{0}, dataFolder:{1}, isDataFile:{2}",
                filePath, dataFolder, isDataFile);
            BaseNbiFileParser retVal = null;

            DataVersion dataVersion = GetDataFormat(filePath);

            switch (dataVersion)
            {
                case DataVersion.Current:
                    retVal = new JobFormatNjiFileParser(filePath, dataFolder, isDataFile);
                    break;
                case DataVersion.Rework:
                    retVal = new JobFormatNbiFileParser(filePath, dataFolder, isDataFile);
                    break;
                case DataVersion.BackupCatalog:
                    retVal = new BackupCatalogNbiFileParser(filePath, dataFolder, isDataFile);
                    break;
                case DataVersion.OldStructFormat:
                    retVal = new OldStructNbiFileParser(filePath, dataFolder, isDataFile);
                    break;
                case DataVersion.DriveBackup:
                    retVal = new DriveBacupFileParser(filePath, dataFolder, isDataFile);
                    break;
            }

            // retVal is null only for Unknown, since GetDataFormat returns no other unmatched
            // value. Otherwise the version is stamped before the parser is returned, so callers
            // can call Parse straight away.
            if (retVal != null)
            {
                retVal.DataVer = dataVersion;
            }

            LogHelper.DefaultLogger.DebugFormat("GetDataFileParser:DataVersion:{0}", dataVersion);
            return retVal;
        }
    }
}
