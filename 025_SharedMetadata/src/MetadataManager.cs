/*
 * Keeps per-file tag lists and key/value settings in a shared LiteDB file, and reads faces and
 * places for a file from a separate SQLite database. A file is identified by its name, its length
 * and its UTC last-write time to the second, not by its path, so a moved or copied file finds the
 * same record while an edited one does not. The constructor creates the folders, turns logging on
 * or off from the registry and prepares both stores. GetFaces and GetPlace open and close the
 * SQLite connection inside each call. Tags live in the metadata collection under a field named
 * tags plus the type, and settings live in the setting collection.
 */
using LiteDB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace SharedMetadata
{
    [Guid("1121DEDB-F193-48A3-AB42-E4DD717B4CEB")]
    [ComVisible(true)]
    public interface IMetadataManager
    {
        ITag GetTag(String path, String type);

        IEnumerator GetAllTags(String type, out int count);

        Boolean UpdateTag(String path, String type, ITag tag);

        IFaces GetFaces(String path);

        Boolean UpdateFaces(String path, IFaces faces);

        IPlace GetPlace(String path);

        Boolean UpdatePlace(String path, IPlace place);

        String GetSetting(String key);

        Boolean SetSetting(String key, String value);
    }

    [Guid("BC3CFF30-2110-436A-8D90-FE66EE90CFF1")]
    [ClassInterface(ClassInterfaceType.None)]
    public class MetadataManager : IMetadataManager
    {
        /// <summary>
        /// Never null once the constructor finishes, because every branch assigns it; with a null
        /// path its calls do nothing.
        /// </summary>
        private Log log;
        /// <summary>
        /// Created once in the constructor; every tag and setting call goes through it.
        /// </summary>
        private LiteDatabase database;
        /// <summary>
        /// Created closed; GetFaces and GetPlace open it for their query and close it on each exit
        /// path after opening.
        /// </summary>
        private SQLiteConnection meidiaHomeDatabase;

        /// <summary>
        /// Creates the LocalApplicationData "Ellemex" and "SharedData" folders in turn, since the
        /// store and log files are placed inside them.
        /// </summary>
        public MetadataManager()
        {
            String path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellemex");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            path += "\\SharedData";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Any failure here turns logging off: a missing registry key makes OpenSubKey return
            // null and the next line throw, and a missing or non-integer LogSharedMetadata value
            // fails the int cast, so each case lands in the catch.
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Ellemex\\Shared\\");
                if ((int)key.GetValue("LogSharedMetadata") == 1)
                {
                    String path2 = Path.Combine(path, "Log");
                    if (!Directory.Exists(path2))
                    {
                        Directory.CreateDirectory(path2);
                    }

                    // Each instance writes its own file, named from the local time with hyphens in
                    // the time part because colons are not allowed in Windows file names; two
                    // instances made in the same second append to one file.
                    this.log = new Log(Path.Combine(path2, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".txt"));
                }
                else
                {
                    this.log = new Log(null);
                }
            }
            catch
            {
                this.log = new Log(null);
            }

            path = Path.Combine(path, "SharedMetadata.db");
            // Shared connection mode lets several processes use the same database file, with
            // LiteDB opening and closing it around each operation.
            this.database = new LiteDatabase(new ConnectionString { Filename = path, Connection = ConnectionType.Shared });

            // This database sits directly in the first folder rather than in SharedData. It is
            // only described here, not opened, so a problem with it shows up later as a null
            // result from GetFaces or GetPlace.
            String dBpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellemex\\MediaHub.1.db");
            this.meidiaHomeDatabase = new SQLiteConnection(String.Format("data source=\"{0}\";cache size=16000", dBpath));
        }

        /// <summary>
        /// Returns null when the file does not exist, has no record, or its record has no field for
        /// this type; otherwise each tag is logged and wrapped in a Tag without file identity.
        /// </summary>
        public ITag GetTag(String path, String type)
        {
            this.log.Info("start get tag for file {0}", path);

            BsonValue document = this.GetDocument(path, "tags" + type);
            if (document != null && !document.IsNull)
            {
                String[] tags = document.AsArray.Select(x => x.AsString).ToArray();
                foreach (String tag in tags)
                {
                    this.log.Info(tag);
                }
                return new Tag(tags);
            }
            return null;
        }

        /// <summary>
        /// Scans every record in the metadata collection and keeps only those whose field for this
        /// type is not null. Each Tag is built with the record's name, size and time so the caller
        /// can tell which file it belongs to, and count is the number kept.
        /// </summary>
        public IEnumerator GetAllTags(string type, out int count)
        {
            var all = this.database.GetCollection("metadata").FindAll();
            IList<ITag> tags = new List<ITag>();
            foreach (BsonDocument document in all)
            {
                if (!document["tags" + type].IsNull)
                {
                    tags.Add(new Tag(document["name"].AsString, document["size"].AsString, document["time"].AsString,
                        document["tags" + type].AsArray.Select(x => x.AsString).ToArray()));
                }
            }
            count = tags.Count;
            return tags.GetEnumerator();
        }

        /// <summary>
        /// Copies the tag enumerator into a BSON array and stores it whole, replacing any earlier
        /// list for this type rather than merging with it; an element that is not a string fails
        /// the cast and throws.
        /// </summary>
        public bool UpdateTag(String path, String type, ITag tag)
        {
            this.log.Info("Update tag for file {0}", path);
            BsonArray tagArray = new BsonArray();
            IEnumerator enumerator = tag.GetTags();
            while (enumerator.MoveNext())
            {
                tagArray.Add((String)enumerator.Current);
            }
            return UpdateDocument(path, "tags" + type, tagArray);
        }

        /// <summary>
        /// Looks the file up in the SQLite database by name plus extension, size and modification
        /// time, and turns each named person's face location into a Face. Returns null when the
        /// file is missing or any step throws, and an empty Faces when nothing matches.
        /// </summary>
        public IFaces GetFaces(String path)
        {
            this.log.Info("start get face for file {0}", path);
            try
            {
                FileInfo file = new FileInfo(path);
                if (file.Exists)
                {
                    String fileName = file.Name;
                    Int64 size = file.Length;
                    String modification = file.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm:ss");
                    this.meidiaHomeDatabase.Open();
                    // substr(FileModificationTime, 0, 20) yields the first 19 characters, because
                    // SQLite treats position 0 as just before the first character. That is exactly
                    // the length of the "yyyy-MM-dd HH:mm:ss" string bound to @modification, so
                    // anything stored after the seconds is ignored.
                    SQLiteCommand command
                        = new SQLiteCommand("select Face2.Location as Location, Person2.PersonName from File, Folder, Drive, Face2, Person2 where Person2.PersonName is not null and File.FileName||File.Extension == @fileName and File.FileSize == @size and substr(File.FileModificationTime, 0, 20) == @modification and Face2.FKPerson == Person2.PKPerson and Face2.FKFile == File.PKFile and File.FKFolder = Folder.PKFolder and Folder.FKDrive == Drive.PKDrive", this.meidiaHomeDatabase);
                    command.Parameters.AddWithValue("@fileName", fileName);
                    command.Parameters.AddWithValue("@size", size);
                    command.Parameters.AddWithValue("@modification", modification);
                    SQLiteDataReader reader = command.ExecuteReader();
                    IFaces faces = new Faces();
                    while (reader.Read())
                    {
                        // Location must be four comma-separated integers: "10,20,30,40" gives left
                        // 10, top 20, width 30 and height 40. A row with three parts or a
                        // non-number is skipped silently, and a NULL Location makes GetString
                        // throw so the whole call returns null.
                        String[] positionStrings = reader.GetString(0).Split(',');
                        if (positionStrings.Length == 4)
                        {
                            Int32 left = 0;
                            if (Int32.TryParse(positionStrings[0], out left))
                            {
                                Int32 top = 0;
                                if (Int32.TryParse(positionStrings[1], out top))
                                {
                                    Int32 width = 0;
                                    if (Int32.TryParse(positionStrings[2], out width))
                                    {
                                        Int32 height = 0;
                                        if (Int32.TryParse(positionStrings[3], out height))
                                        {
                                            String name = reader.GetString(1);
                                            this.log.Info(name);
                                            // AddFace keeps only the first face per person name,
                                            // so a second face of the same person in this file is
                                            // dropped.
                                            faces.AddFace(name, left, top, width, height);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    this.meidiaHomeDatabase.Close();
                    return faces;
                }
            }
            catch (Exception)
            {
                this.meidiaHomeDatabase.Close();
            }
            return null;
        }

        public bool UpdateFaces(String path, IFaces faces)
        {
            return false;
        }

        /// <summary>
        /// Matches the file the same way as GetFaces but reads only the first joined row, closing
        /// the connection before returning it; null comes back when the file is missing, no row
        /// matches, or anything throws.
        /// </summary>
        public IPlace GetPlace(String path)
        {
            this.log.Info("start get place for file {0}", path);
            try
            {
                FileInfo file = new FileInfo(path);
                if (file.Exists)
                {
                    String fileName = file.Name;
                    Int64 size = file.Length;
                    String modification = file.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm:ss");
                    this.meidiaHomeDatabase.Open();
                    SQLiteCommand command
                        = new SQLiteCommand("select Place.City as City, Place.County as County, Place.Region as Region, Place.StateDistrict as StateDistrict, Place.State as State, Place.Country as Country, Place.CountryCode as CountryCode, Place.DisplayName as DisplayName, Place.OriginalName as OriginalName, File.Latitude as Latitude, File.Longitude as Longitude from File, Folder, Drive, PlaceFile, Place  where File.FileName||File.Extension == @fileName and File.FileSize == @size and substr(File.FileModificationTime, 0, 20) == @modification and PlaceFile.FKPlace == Place.PKPlace and PlaceFile.FKFile == File.PKFile and File.FKFolder = Folder.PKFolder and Folder.FKDrive == Drive.PKDrive", this.meidiaHomeDatabase);
                    command.Parameters.AddWithValue("@fileName", fileName);
                    command.Parameters.AddWithValue("@size", size);
                    command.Parameters.AddWithValue("@modification", modification);
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        String city = null;
                        if (!reader.IsDBNull(0))
                        {
                            city = reader.GetString(0);
                        }

                        String county = null;
                        if (!reader.IsDBNull(1))
                        {
                            county = reader.GetString(1);
                        }

                        String region = null;
                        if (!reader.IsDBNull(2))
                        {
                            region = reader.GetString(2);
                        }

                        String stateDistrict = null;
                        if (!reader.IsDBNull(3))
                        {
                            stateDistrict = reader.GetString(3);
                        }

                        String state = null;
                        if (!reader.IsDBNull(4))
                        {
                            state = reader.GetString(4);
                        }

                        String country = null;
                        if (!reader.IsDBNull(5))
                        {
                            country = reader.GetString(5);
                        }

                        String displayName = null;
                        if (!reader.IsDBNull(7))
                        {
                            displayName = reader.GetString(7);
                        }

                        String originalName = null;
                        if (!reader.IsDBNull(8))
                        {
                            originalName = reader.GetString(8);
                            this.log.Info(originalName);
                        }

                        // Coordinates are read without a NULL check, so a row lacking them throws
                        // and the catch returns null.
                        Double latitude = reader.GetDouble(9);
                        Double longitude = reader.GetDouble(10);
                        this.meidiaHomeDatabase.Close();

                        // Longitude is passed before latitude, which matches the Place
                        // constructor's parameter order.
                        return new Place(city, county, region, stateDistrict, state, country, displayName, originalName, longitude, latitude);
                    }
                    this.meidiaHomeDatabase.Close();
                }
            }
            catch (Exception)
            {
                this.meidiaHomeDatabase.Close();
            }
            return null;
        }

        public bool UpdatePlace(String path, IPlace place)
        {
            return false;
        }

        /// <summary>
        /// Builds the same identity triple that UpdateDocument stores, with the size as a decimal
        /// string and the UTC time to the second. Returns the named field of the matching record,
        /// which is a BSON null when the record lacks that field, or null when the file or record
        /// is missing.
        /// </summary>
        private BsonValue GetDocument(String path, String key)
        {
            FileInfo file = new FileInfo(path);
            if (file.Exists)
            {
                String size = file.Length.ToString();
                String modification = file.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm:ss");
                String fileName = file.Name;
                BsonDocument document = this.database.GetCollection("metadata").FindOne(x => x["size"].AsString == size && x["time"].AsString == modification && x["name"].AsString == fileName);
                if (document != null)
                {
                    return document[key];
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Inserts or updates the record for a file, setting only the given field so other types'
        /// tag lists on the same record stay as they are; returns false only when the file does not
        /// exist.
        /// </summary>
        private bool UpdateDocument(String path, String key, BsonValue value)
        {
            FileInfo file = new FileInfo(path);
            if (file.Exists)
            {
                String size = file.Length.ToString();
                String modification = file.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm:ss");
                String fileName = file.Name;
                ILiteCollection<BsonDocument> collection = this.database.GetCollection("metadata");
                BsonDocument document = collection.FindOne(x => x["size"].AsString == size && x["time"].AsString == modification && x["name"].AsString == fileName);
                if (document != null)
                {
                    document[key] = value;
                    collection.Update(document);
                }
                else
                {
                    // The new _id is one more than the largest existing _id: an empty collection
                    // gives 1, and ids 1, 2 and 5 give 6.
                    collection.Insert(new BsonDocument()
                    {
                        { "_id", (collection.Count() == 0 ? 0 : collection.Max().AsInt32) + 1 },
                        { "size", file.Length.ToString() },
                        { "time",file.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm:ss") },
                        { "name", file.Name },
                        { key, value }
                    });
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when no setting has this key; keys must match exactly, including case.
        /// </summary>
        public string GetSetting(String key)
        {
            BsonDocument document = this.database.GetCollection("setting").FindOne(x => x["key"].AsString == key);
            if (document != null)
            {
                return document["value"].AsString;
            }
            return null;
        }

        /// <summary>
        /// Inserts or updates a key/value pair, numbering new rows the same way as UpdateDocument,
        /// and returns true whenever the database calls do not throw.
        /// </summary>
        public bool SetSetting(String key, String value)
        {
            ILiteCollection<BsonDocument> collection = this.database.GetCollection("setting");
            BsonDocument document = collection.FindOne(x => x["key"].AsString == key);
            if (document != null)
            {
                document["value"] = value;
                collection.Update(document);
            }
            else
            {
                collection.Insert(new BsonDocument()
                {
                    { "_id", (collection.Count() == 0 ? 0 : collection.Max().AsInt32) + 1 },                  
                    { "key", key },
                    { "value", value },
                });
            }
            return true;
        }
    }
}
