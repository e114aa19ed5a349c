using System.IO;
using System.Xml.Serialization;
using BIUCore.Models;

namespace BIUCore.Core
{
    /// <summary>
    /// Reads a job's settings from the file they were stored in, and stores them there.
    /// </summary>
    public class JobLoader
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Job));

        public Job Load(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                var job = (Job)serializer.Deserialize(stream);
                job.JobFilePath = filePath;
                return job;
            }
        }

        /// <summary>Writes through a temporary file so that a failed write leaves the old settings.</summary>
        public void Save(Job job, string filePath)
        {
            string temp = filePath + ".tmp";
            using (var stream = File.Create(temp))
                serializer.Serialize(stream, job);
            if (File.Exists(filePath))
                File.Delete(filePath);
            File.Move(temp, filePath);
            job.JobFilePath = filePath;
        }
    }
}
