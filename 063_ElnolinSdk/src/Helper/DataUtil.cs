/*
 * Shares a small fixed-size struct between processes through a named memory-mapped file.
 * SharedMemory<T> opens the mapping and view on demand and reads or writes one T at offset 0.
 * DataSharedHelper is a process-wide singleton over a 1024-byte mapping holding a DataBlock, and
 * it exposes a thumbnail-changed flag. Reads open the mapping first; the only write happens after
 * such a read. Close releases both handles, and a later read opens them again.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Diagnostics.CodeAnalysis;

using Ellemex.Framework.MediaLibrary.Helper;

namespace Elnolin.Sdk.Helper
{
    public class SharedMemory<T> where T: struct
    {
        private string smName;
        private int smSize;
        MemoryMappedFile mmf;

        MemoryMappedViewAccessor accessor;


        public SharedMemory(string name, int size)
        {
            smName = name;
            smSize = size;
        }
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool Open()
        {
            // Once a view exists, Open returns at once without making a new mapping.
            if (accessor != null)
            {
                return true;
            }

            try
            {
                // CreateOrOpen attaches to an existing mapping of this name or creates one, so
                // every process using the name sees the same bytes.
                mmf = MemoryMappedFile.CreateOrOpen(smName, smSize);

                accessor = mmf.CreateViewAccessor(0, smSize, MemoryMappedFileAccess.ReadWrite);
            }
            catch (Exception ex)
            {
                // Failures are traced and reported as false instead of thrown.
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
            return true;
        }

        public void Close()
        {
            // The view is disposed before the file, and both fields are nulled so Open can create
            // them again.
            if (accessor != null)
            {
                accessor.Dispose();
                accessor = null;
            }

            if (mmf != null)
            {
                mmf.Dispose();
                mmf = null;
            }
        }

        /// <summary>
        /// Reads or writes one T at offset 0, and needs a successful Open first, since accessor is
        /// null before it.
        /// </summary>
        public T Data
        {
            get
            {
                T data;
                accessor.Read(0, out data);
                return data;
            }
            set
            {
                // On a view that cannot write, the value is dropped without notice.
                if (accessor.CanWrite)
                {
                    accessor.Write(0, ref value);
                }
            }
        }
    }

    public class DataSharedHelper
    {
        private SharedMemory<DataBlock> shmem;
        private static DataSharedHelper instance;
        public static DataSharedHelper Instance
        {
            get
            {
                // The instance is created lazily on first access.
                if (instance == null)
                {
                    instance = new DataSharedHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// Orders reads and writes of the block among threads of this process.
        /// </summary>
        private object sharedLock = new object();

        public DataSharedHelper()
        {
            shmem = new SharedMemory<DataBlock>("MH_75E28357-AD61-4F9F-9B64-B4C87CD5B0E9", 1024);
        }

        private bool WriteSharedData(DataBlock data)
        {
            if (shmem == null)
            {
                return false;
            }

            lock (sharedLock)
            {
                shmem.Data = data;
            }

            return true;
        }

        private bool ReadSharedData(out DataBlock memData)
        {
            // Left as a default DataBlock, with both flags false, when Open fails.
            memData = new DataBlock();

            // Every read calls Open, which creates the mapping and view once and reuses them after.
            if (!shmem.Open())
            {
                return false;
            }

            lock (sharedLock)
            {
                memData = shmem.Data;
            }

            return true;
        }

        private void InternalClose()
        {
            if (shmem != null)
            {
                shmem.Close();
            }
        }

        /// <summary>
        /// Static, so shutdown code can release the mapping without creating the singleton. A later
        /// read through Instance opens it again.
        /// </summary>
        public static void Close()
        {
            if (instance != null)
            {
                instance.InternalClose();
            }
        }

        public bool IsThumbnailChanged
        {
            get
            {
                DataBlock memData;
                return ReadSharedData(out memData) && memData.IsThumbnailChanged;
            }
        }

        public void OnThumbnailChanged(bool state)
        {            
            DataBlock memData;
            if (ReadSharedData(out memData))
            {
                // Read-modify-write: IsFolderChanged is written back as it was read, and nothing
                // is written when the flag already has the requested value.
                if (memData.IsThumbnailChanged != state)
                {
                    memData.IsThumbnailChanged = state;
                    WriteSharedData(memData);
                }
            }
        }
    }
    /// <summary>
    /// Stored at offset 0 of the mapping; two flags, far smaller than the 1024 bytes mapped.
    /// </summary>
    public struct DataBlock
    {
        public bool IsThumbnailChanged { get; set; }
        public bool IsFolderChanged { get; set; }
    }
}
