/*
 * Finds graphic object packs in the Effect\GraphicObjects folder beside the running executable and
 * reports each object they describe to an IAcmeMetadataSink. OpenAcme walks each pack subfolder
 * and passes every file ending in .ngot to ParseNlot. ParseNlot streams the XML and collects GUID,
 * Name, GraphicObjectType, a thumbnail and the pack file named by MetaInfo. A complete record goes
 * to the sink as New, four SetMetadata calls, SetEnabled(true) and Done, in that order. A missing
 * pack or thumbnail file goes to the sink as SetEnabled(false) followed by Done, with no New. The
 * listed I/O, XML and format exceptions end the parse of that one file and never reach the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Reads the graphic object packs installed beside the application and passes their metadata to a sink.
    /// </summary>
    public sealed class AcmeAdapter
    {
        public static void OpenAcme(IAcmeMetadataSink metadataSink)
        {
            // Only a sink of the GraphicObject category is served; any other sink gets no calls at
            // all.
            if (metadataSink.CategoryType != CategoryType.GraphicObject)
                return;

            string exePath = Process.GetCurrentProcess().MainModule.FileName;
            // The folder is built from the text before the last backslash of the executable path,
            // so an executable at <dir>\app.exe yields <dir>\Effect\GraphicObjects.
            string graphicObjectsFolder = exePath.Substring(0, exePath.LastIndexOf("\\")) + "\\Effect\\GraphicObjects";
            if (!Directory.Exists(graphicObjectsFolder))
                return;

            DirectoryInfo rootFolder = new DirectoryInfo(graphicObjectsFolder);
            // Only files directly inside each first-level pack folder are examined; files in the
            // root folder itself or in deeper folders are not.
            foreach (DirectoryInfo packFolder in rootFolder.GetDirectories())
            {
                foreach (FileInfo file in packFolder.GetFiles())
                {
                    // The suffix test is case-sensitive, so a file named X.NGOT is skipped.
                    if (file.Name.EndsWith(".ngot"))
                        ParseNlot(file.FullName, metadataSink);
                }
            }
        }

        private static void ParseNlot(string xmlPath, IAcmeMetadataSink metadataSink)
        {
            XmlTextReader reader = null;
            // Relative file names inside the document are resolved against this folder, the one
            // that holds the .ngot file.
            string packFolder = xmlPath.Substring(0, xmlPath.LastIndexOf("\\"));
            try
            {
                reader = new XmlTextReader(xmlPath);
                // With no resolver, external DTDs and entities referenced by the document are not
                // fetched.
                reader.XmlResolver = null;
                reader.MoveToContent();
                // Everything before the first MetaInfo element is skipped, and a document without
                // one produces no calls on the sink.
                if (!reader.ReadToDescendant("MetaInfo"))
                    return;

                string thumbnail = "";
                string guid = "";
                string objectType = "";
                string name = "";
                string absolutePath = "";
                // The loop starts on the MetaInfo element and visits every later node of the
                // document. Elements with the handled names therefore count wherever they appear
                // after it, and a record is emitted as soon as all five values are non-empty,
                // whatever the child order.
                do
                {
                    // In a do-while, continue jumps to the reader.Read() condition, so non-element
                    // nodes are simply passed over.
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;

                    Console.WriteLine(reader.Name);
                    if (reader.Name.Equals("MetaInfo"))
                    {
                        // Each MetaInfo starts a new record and discards the values collected for
                        // an unfinished previous one.
                        name = objectType = guid = thumbnail = "";
                        // A missing file attribute gives the pack folder path plus a backslash.
                        // File.Exists rejects that because it names a directory, so this case also
                        // takes the disabled branch.
                        string packPath = packFolder + "\\" + reader.GetAttribute("file");
                        if (File.Exists(packPath))
                        {
                            absolutePath = packPath;
                        }
                        else
                        {
                            absolutePath = "";
                            metadataSink.SetEnabled(false);
                            metadataSink.Done();
                        }
                    }
                    else if (reader.Name.Equals("Thumbnail"))
                    {
                        // Read moves onto the element's text node; for an empty element the next
                        // node has no text value, so the field stays unset.
                        reader.Read();
                        thumbnail = reader.Value;
                    }
                    else if (reader.Name.Equals("ThumbnailFile"))
                    {
                        reader.Read();
                        // The thumbnail path is checked relative to the pack folder; only the
                        // relative text is kept, and it is joined to the folder again when the
                        // record is emitted.
                        if (File.Exists(packFolder + "\\" + reader.Value))
                        {
                            thumbnail = reader.Value;
                        }
                        else
                        {
                            // A missing thumbnail file drops the record collected so far.
                            // absolutePath is kept, so later values under the same MetaInfo can
                            // still complete a record.
                            name = objectType = guid = thumbnail = "";
                            metadataSink.SetEnabled(false);
                            metadataSink.Done();
                        }
                    }
                    else if (reader.Name.Equals("GUID"))
                    {
                        reader.Read();
                        guid = reader.Value;
                    }
                    else if (reader.Name.Equals("Name"))
                    {
                        reader.Read();
                        name = reader.Value;
                    }
                    else if (reader.Name.Equals("GraphicObjectType"))
                    {
                        reader.Read();
                        objectType = reader.Value;
                    }

                    // Emission needs all five values; with a pack file and a thumbnail but no
                    // GUID, for example, nothing is sent until a GUID element is read.
                    if (guid.Length > 0 && name.Length > 0 && objectType.Length > 0 && thumbnail.Length > 0 && absolutePath.Length > 0)
                    {
                        // new Guid throws FormatException on text that is not a GUID; the catch
                        // below handles it and the parse of this file ends.
                        metadataSink.New(new Guid(guid));
                        metadataSink.SetMetadata("Name", name);
                        metadataSink.SetMetadata("AbsolutePath", absolutePath);
                        metadataSink.SetMetadata("GraphicObjectType", objectType);
                        metadataSink.SetMetadata("ThumbnailFile", packFolder + "\\" + thumbnail);
                        metadataSink.SetEnabled(true);
                        metadataSink.Done();
                        // Clearing after Done keeps one record from being emitted twice while the
                        // loop continues.
                        absolutePath = name = objectType = guid = thumbnail = "";
                    }
                } while (reader.Read());
            }
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (FormatException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (NotSupportedException)
            {
            }
            catch (XmlException)
            {
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            finally
            {
                // The finally closes the file on every path, including the early return when
                // MetaInfo is absent and any swallowed exception.
                if (reader != null)
                    reader.Close();
            }
        }

        private static void ParsePerformance(IAcmeMetadataSink metadataSink, ushort value)
        {
            SelleVan.Common.PerformanceQuality performance = ParseContentQuality(value);
            metadataSink.SetMetadata(VariantKeys.Performance, performance);
        }

        private static void ParseResolution(IAcmeMetadataSink metadataSink, ushort value)
        {
            SelleVan.Common.AspectRatio aspectRatio = ParseAspectRatio(value);
            metadataSink.SetMetadata(VariantKeys.AspectRatio, aspectRatio);
            SelleVan.Common.PerformanceQuality quality = ParseContentQuality(value);
            metadataSink.SetMetadata(VariantKeys.Quality, quality);
            SelleVan.Common.SampleFormat tvSystem = ParseTvSystem(value);
            metadataSink.SetMetadata(VariantKeys.TvSystem, tvSystem);
        }

        private static SelleVan.Common.PerformanceQuality ParseContentQuality(ushort value)
        {
            return default(SelleVan.Common.PerformanceQuality);
        }

        private static SelleVan.Common.AspectRatio ParseAspectRatio(ushort value)
        {
            return default(SelleVan.Common.AspectRatio);
        }

        private static SelleVan.Common.SampleFormat ParseTvSystem(ushort value)
        {
            return default(SelleVan.Common.SampleFormat);
        }
    }
}
