// Stand-in for the pixel data object of ImageProcessLib: a copy of an image's pixels, 32 bits a
// pixel (blue, green, red, alpha), in memory that lives as long as the object.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ImageProcessLib
{
    public class ImageDataClass : INMImageData
    {
        private readonly byte[] pixels;
        private GCHandle handle;

        public ImageDataClass(Bitmap image)
        {
            size = new tagSIZE { cx = image.Width, cy = image.Height };
            Stride = image.Width * 4;
            pixels = new byte[Stride * image.Height];
            var data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < image.Height; y++)
                    Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * Stride, Stride);
            }
            finally
            {
                image.UnlockBits(data);
            }
            handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
        }

        ~ImageDataClass()
        {
            if (handle.IsAllocated)
                handle.Free();
        }

        public tagSIZE size { get; private set; }

        public IntPtr Buffer
        {
            get { return handle.AddrOfPinnedObject(); }
        }

        public int Stride { get; private set; }
    }
}
