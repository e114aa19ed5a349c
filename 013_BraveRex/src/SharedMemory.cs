/*
 * Wraps a named memory-mapped region that holds one value of type T at offset 0, so processes
 * opening the same name and size see the same value. Open must succeed before Data is used, since
 * Data reads and writes through the accessor that Open creates. Close releases the accessor and
 * the map.
 */
using System;
using System.IO.MemoryMappedFiles;

namespace BraveRex
{
    public class SharedMemory<T> where T : struct
    {
        private string smName;
        private int smSize;
        private MemoryMappedFile mmf;
        private MemoryMappedViewAccessor accessor;

        public SharedMemory(string name, int size)
        {
            smName = name;
            smSize = size;
        }

        /// <summary>
        /// Creates the named map or attaches to an existing one; any exception is traced and
        /// reported as false instead of being thrown.
        /// </summary>
        public bool Open()
        {
            try
            {
                this.mmf = MemoryMappedFile.CreateOrOpen(smName, smSize);
                this.accessor = mmf.CreateViewAccessor(0, smSize, MemoryMappedFileAccess.ReadWrite);
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                return false;
            }
            return true;
        }

        public void Close()
        {
            if(this.accessor != null)
            {
                this.accessor.Dispose();
                this.accessor.Dispose();
            }
            if(this.mmf != null)
            {
                this.mmf.Dispose();
                this.mmf = null;
            }
        }

        public T Data
        {
            get
            {
                T type;
                this.accessor.Read(0, out type);

                return type;
            }

            set
            {
                // When the view is not writable, the assignment is skipped without any error.
                if(this.accessor.CanWrite)
                    this.accessor.Write(0, ref value);
            }
        }
    }
}
