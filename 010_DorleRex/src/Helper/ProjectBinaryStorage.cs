using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace DorleRex.Helper
{
    /// <summary>
    /// Reads and writes a recording project as one file in the compact binary XML form of the data
    /// contract serializer.
    /// </summary>
    public static class ProjectBinaryStorage
    {
        private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Project));

        /// <summary>
        /// The project in the file; null when the file doesn't hold one.
        /// </summary>
        public static Project Load(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
            {
                try
                {
                    return serializer.ReadObject(reader) as Project;
                }
                catch (SerializationException)
                {
                    return null;
                }
                catch (XmlException)
                {
                    return null;
                }
            }
        }

        public static void Save(string fileName, Project project)
        {
            using (FileStream stream = File.Create(fileName))
            {
                Write(stream, project);
            }
        }

        /// <summary>
        /// The size in bytes that the project takes in a file.
        /// </summary>
        public static long EstimateObjectSize(Project project)
        {
            using (var stream = new MemoryStream())
            {
                Write(stream, project);
                return stream.Length;
            }
        }

        private static void Write(Stream stream, Project project)
        {
            using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream, null, null, false))
            {
                serializer.WriteObject(writer, project);
            }
        }
    }
}
