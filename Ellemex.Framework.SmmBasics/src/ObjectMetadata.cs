using System.Collections.Generic;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// The metadata of one media object as the metadata store keeps it: the general properties, one
    /// property set per stream, how they were extracted and how the object stands in the store.
    /// </summary>
    public class ObjectMetadata : IObjectMetadata
    {
        private readonly PropertyContainer generalMetadata = new PropertyContainer();
        private readonly ExtractionInfo extractionInfo = new ExtractionInfo();
        private readonly DatabaseInfo databaseInfo = new DatabaseInfo();
        private readonly List<PropertyContainer> streams = new List<PropertyContainer>();
        private readonly List<IPropertyKey> deletedKeys = new List<IPropertyKey>();

        public IPropertyContainer GeneralMetadata
        {
            get { return generalMetadata; }
        }

        public IExtractionInfo ExtractionInfo
        {
            get { return extractionInfo; }
        }

        public IDatabaseInfo DatabaseInfo
        {
            get { return databaseInfo; }
        }

        public int StreamCount
        {
            get { return streams.Count; }
        }

        /// <summary>
        /// Keys whose stored values are to be removed when this metadata is stored.
        /// </summary>
        public IList<IPropertyKey> DeletedKeys
        {
            get { return deletedKeys; }
        }

        public IPropertyContainer GetStreamMetadata(int streamIndex)
        {
            return streams[streamIndex];
        }

        public void ClearStreams()
        {
            streams.Clear();
        }

        /// <summary>
        /// Adds the properties of one more stream.
        /// </summary>
        public PropertyContainer AddStream()
        {
            var stream = new PropertyContainer();
            streams.Add(stream);
            return stream;
        }
    }
}
