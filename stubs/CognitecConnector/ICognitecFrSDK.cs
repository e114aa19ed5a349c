// Stand-in for the face engine (CognitecConnector COM library over the native face SDK).
// Faces are found as skin-coloured regions of face shape; no real face recognition is done.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CognitecConnector
{
    public interface ICognitecFrSDK
    {
        void Initialize(CognitecSettings settings);

        void StopDetectFace();

        void DetectFaceFromPhotoFileToStream(string photoPath, ICognitecConnectorGetFaceNameCallback faceNameCallback, ICognitecFrSDKFaceDetectedToStreamCallback faceDetectedCallback);

        IFIR BuildFIR(byte[] fir);
    }

    public class CognitecFrSDKClass : ICognitecFrSDK
    {
        private const int GridSize = 96;
        private const int TemplateSize = 16;
        private CognitecSettings settings;
        private volatile bool stopRequested;

        public void Initialize(CognitecSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            this.settings = settings;
        }

        public void StopDetectFace()
        {
            stopRequested = true;
        }

        /// <summary>
        /// Reports each face of the photo through the callback. A file that can't be read as a
        /// picture has no faces; a missing file throws.
        /// </summary>
        public void DetectFaceFromPhotoFileToStream(string photoPath, ICognitecConnectorGetFaceNameCallback faceNameCallback, ICognitecFrSDKFaceDetectedToStreamCallback faceDetectedCallback)
        {
            if (settings == null)
            {
                throw new InvalidOperationException("The engine is not initialized.");
            }

            if (!File.Exists(photoPath))
            {
                throw new FileNotFoundException("Photo not found.", photoPath);
            }

            stopRequested = false;
            Bitmap photo;
            try
            {
                photo = new Bitmap(photoPath);
            }
            catch (ArgumentException)
            {
                return;
            }

            using (photo)
            {
                foreach (var box in FindFaceBoxes(photo))
                {
                    if (stopRequested)
                    {
                        return;
                    }

                    double eyeDistance = box.Width * 0.4;
                    if (eyeDistance < settings.MinEyeDistance || (settings.MaxEyeDistance > 0 && eyeDistance > settings.MaxEyeDistance))
                    {
                        continue;
                    }

                    using (var face = photo.Clone(box, PixelFormat.Format24bppRgb))
                    {
                        var jpeg = new MemoryStream();
                        face.Save(jpeg, ImageFormat.Jpeg);
                        jpeg.Position = 0;
                        faceDetectedCallback.OnFaceDetected(faceNameCallback.GetFaceName(), new NMDataServicesLib.ManagedIStream(jpeg), MakeTemplate(face), box.X, box.Y, box.Width, box.Height);
                    }
                }
            }
        }

        public IFIR BuildFIR(byte[] fir)
        {
            return new Fir(fir);
        }

        /// <summary>
        /// Skin-coloured connected regions of the photo, seen on a grid of at most GridSize cells
        /// a side, that are at least 4 cells wide, taller than half their width and not more
        /// than twice as tall, and at least half filled.
        /// </summary>
        private static IEnumerable<Rectangle> FindFaceBoxes(Bitmap photo)
        {
            double scale = Math.Max(photo.Width, photo.Height) / (double)GridSize;
            if (scale < 1)
            {
                scale = 1;
            }

            int width = Math.Max(1, (int)(photo.Width / scale)), height = Math.Max(1, (int)(photo.Height / scale));
            var skin = new bool[width, height];
            using (var grid = new Bitmap(photo, width, height))
            {
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        skin[x, y] = IsSkin(grid.GetPixel(x, y));
                    }
                }
            }

            var seen = new bool[width, height];
            var boxes = new List<Rectangle>();
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (!skin[x, y] || seen[x, y])
                    {
                        continue;
                    }

                    int minX = x, maxX = x, minY = y, maxY = y, count = 0;
                    var stack = new Stack<Point>();
                    stack.Push(new Point(x, y));
                    seen[x, y] = true;
                    while (stack.Count > 0)
                    {
                        var p = stack.Pop();
                        count++;
                        minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                        minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
                        foreach (var n in new[] { new Point(p.X + 1, p.Y), new Point(p.X - 1, p.Y), new Point(p.X, p.Y + 1), new Point(p.X, p.Y - 1) })
                        {
                            if (n.X >= 0 && n.Y >= 0 && n.X < width && n.Y < height && skin[n.X, n.Y] && !seen[n.X, n.Y])
                            {
                                seen[n.X, n.Y] = true;
                                stack.Push(n);
                            }
                        }
                    }

                    int w = maxX - minX + 1, h = maxY - minY + 1;
                    if (w >= 4 && h * 2 > w && h <= w * 2 && count * 2 >= w * h)
                    {
                        var box = new Rectangle((int)(minX * scale), (int)(minY * scale), (int)(w * scale), (int)(h * scale));
                        box.Intersect(new Rectangle(0, 0, photo.Width, photo.Height));
                        if (box.Width > 0 && box.Height > 0)
                        {
                            boxes.Add(box);
                        }
                    }
                }
            }

            return boxes;
        }

        private static bool IsSkin(Color c)
        {
            int max = Math.Max(c.R, Math.Max(c.G, c.B)), min = Math.Min(c.R, Math.Min(c.G, c.B));
            return c.R > 95 && c.G > 40 && c.B > 20 && max - min > 15 && Math.Abs(c.R - c.G) > 15 && c.R > c.G && c.R > c.B;
        }

        private static byte[] MakeTemplate(Bitmap face)
        {
            var template = new byte[TemplateSize * TemplateSize];
            using (var small = new Bitmap(face, TemplateSize, TemplateSize))
            {
                for (int y = 0; y < TemplateSize; y++)
                {
                    for (int x = 0; x < TemplateSize; x++)
                    {
                        var c = small.GetPixel(x, y);
                        template[y * TemplateSize + x] = (byte)((c.R * 299 + c.G * 587 + c.B * 114) / 1000);
                    }
                }
            }

            return template;
        }
    }
}
