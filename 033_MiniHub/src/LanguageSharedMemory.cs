/*
 * Writes a string into a named memory-mapped region whose name includes the current process id.
 * The constructor creates or opens the region with room for a fixed number of two-byte chars,
 * Write stores the string's chars in it and zero-fills the rest, and Dispose releases the mapping.
 */
using System;
using System.Globalization;
using System.IO.MemoryMappedFiles;

namespace MiniHub
{
    internal class LanguageSharedMemory : IDisposable
    {
        public LanguageSharedMemory(int size)
        {
            memsize = size;
            // Bytes needed for memsize chars, e.g. size 100 gives 200 bytes.
            membytesize = (size * unitsize);

            try
            {
                mmf = MemoryMappedFile.CreateOrOpen("EllemexAppLanguage_" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture),
                                                       membytesize);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // A size of zero or less gives a capacity that CreateOrOpen rejects.
                throw new Ellemex.Framework.Toolkit.FrameworkException("Wrong shared memory size: " + size, ex);
            }
        }

        public void Write(string s)
        {
            if (s == null)
                return;

            try
            {
                using (var accessor = mmf.CreateViewAccessor(0, membytesize))
                {
                    // Longer strings are truncated, e.g. memsize 4 turns "hello" into "hell".
                    int len = Math.Min(s.Length, memsize);
                    for (int k = 0; k < len; k++)
                    {
                        accessor.Write(unitsize * k, s[k]);
                    }

                    // Zero-filling stops "hi" written after "hell" from reading back as "hill".
                    for (int k = len; k < memsize; k++)
                    {
                        accessor.Write(unitsize * k, '\0');
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Ellemex.Framework.Toolkit.FrameworkException("Error during shared memory access", ex);
            }
        }

        public void Dispose()
        {
            mmf.Dispose();
        }

        private MemoryMappedFile mmf;
        private int memsize;
        private int membytesize;
        /// <summary>
        /// Two bytes per char, which is the size of each char that accessor.Write stores.
        /// </summary>
        private int unitsize = 2;
    }
}
