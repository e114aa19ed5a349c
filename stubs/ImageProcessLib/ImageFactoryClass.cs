// Stand-in for the ImageProcessLib coclass ImageFactory: reads the image from the stream (or path)
// it is given and hands back an image manager over it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ImageProcessLib
{
    public class ImageFactoryClass : INMImageFactory2, INMImageFactory, INMImageProcessingConfig
    {
        public int BehaviorFlags { get; set; }

        public long MaxImageResolutionForFullProcessing { get; set; }

        /// <summary>The software name written into exported images.</summary>
        public string SoftwareMetadata { get; private set; }

        public void SetSoftwareMetadata(string software)
        {
            SoftwareMetadata = software;
        }

        public void OpenImage(string path, IStream stream, int flags, out int errorId, out INMImageManager imageManager)
        {
            byte[] data = stream != null ? ReadAll(stream) : File.ReadAllBytes(path);
            imageManager = new ImageManagerClass(new MemoryStream(data));
            errorId = 0;
        }

        public INMImageManager OpenJPEGImage(IStream stream, bool readMetadata)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            return new ImageManagerClass(new MemoryStream(ReadAll(stream)));
        }

        internal static byte[] ReadAll(IStream stream)
        {
            var result = new MemoryStream();
            var buffer = new byte[65536];
            IntPtr read = Marshal.AllocHGlobal(sizeof(int));
            try
            {
                while (true)
                {
                    stream.Read(buffer, buffer.Length, read);
                    int count = Marshal.ReadInt32(read);
                    if (count <= 0)
                        break;
                    result.Write(buffer, 0, count);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(read);
            }
            return result.ToArray();
        }
    }
}
