/*
 * Produces an upright copy of an image file. AutoRotate copies HEIC, raw and WebP files unchanged.
 * Other files are opened with System.Drawing. If PropertyItemExtractor reports a rotate/flip other
 * than none, the pixels are turned, the orientation item is cleared and
 * CalmeVanHelper.AutoSaveFile writes the target; otherwise the file is copied. Any failure on the
 * System.Drawing path falls back to a plain copy and raises the caller's useWICTIFF flag. The
 * class also holds a save helper that picks the format from the file extension, and a mapping from
 * orientation number to RotateFlipType.
 */
using ImageProcessLib.MetaData;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using AlmeLin;
using System.Globalization;

namespace CalmeVan.ImageHandle
{
    public class RotateImage
    {
        /// <summary>
        /// Returns true once the target has been written, either transformed or copied. This method
        /// only ever sets useWICTIFF to true and never clears it, so the caller supplies its
        /// starting value. An exception from the final fallback copy reaches the outer catch, where
        /// it is traced and the method returns false.
        /// </summary>
        public bool AutoRotate(string sourceFile, string targetFile, ref bool useWICTIFF)
        {
            bool bRet = false;
            try
            {
                // bIsWic marks files that skip System.Drawing and are copied unchanged at the end.
                // That happens either because of their format or after a failure below.
                bool bIsWic = false;
                if (EllemexWICProxy.WIC_IsHEICFile(sourceFile) || EllemexWICProxy.WIC_IsRawFile(sourceFile) || EllemexWICProxy.WIC_IsWebpFile(sourceFile))
                {
                    bIsWic = true;
                }
                else
                {
                    Image image = null;
                    try
                    {
                        // The Image is disposed in the finally block on every path, which releases
                        // the source file.
                        image = Image.FromFile(sourceFile);
                        var rotateFlipType = System.Drawing.RotateFlipType.RotateNoneFlipNone;
                        // The extractor reads the rotate/flip from the file on disk rather than
                        // from the loaded Image, and it is disposed before any transform runs.
                        using (var extractor = new PropertyItemExtractor(sourceFile))
                        {
                            rotateFlipType = extractor.GetRotateFlipType();
                        }

                        if (rotateFlipType != System.Drawing.RotateFlipType.RotateNoneFlipNone)
                        {
                            image.RotateFlip(rotateFlipType);

                            // The first value byte of property 0x0112, which the code reads as
                            // orientation, is set to 0 and written back before saving. If the
                            // image has no such item, GetPropertyItem throws and the catch falls
                            // back to copying the source.
                            var orientation = image.GetPropertyItem(0x0112);
                            orientation.Value[0] = 0;
                            image.SetPropertyItem(orientation);

                            CalmeVanHelper.AutoSaveFile(image, targetFile);

                            image.Dispose();
                        }
                        else
                        {
                            File.Copy(sourceFile, targetFile);
                        }

                        bRet = true;
                    }
                    catch (System.Exception)
                    {
                        // Any failure in the block above diverts to the plain copy below: an
                        // unreadable format, a missing orientation item or a save error. The
                        // caller learns of it through useWICTIFF.
                        bIsWic = true;
                        useWICTIFF = true;
                    }
                    finally
                    {
                        if (image != null)
                            image.Dispose();
                    }
                }

                if (bIsWic)
                {
                    File.Copy(sourceFile, targetFile);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Chooses the encoder from the target's extension, lower-cased with the invariant culture,
        /// so "photo.TIF" is saved as TIFF and an unknown or missing extension is saved as JPEG.
        /// Returns false for a null image or an empty path, and also when any exception is thrown,
        /// which is swallowed.
        /// </summary>
        private bool AutoSave(System.Drawing.Image sourceImage, string imageFile)
        {
            try
            {
                if (sourceImage == null)
                    return false;

                if (String.IsNullOrEmpty(imageFile))
                    return false;

                string extensionLower = Path.GetExtension(imageFile).ToLower(CultureInfo.InvariantCulture);

                switch (extensionLower)
                {
                    case ".jpg":
                    case ".jpeg":
                    case ".jpe":
                        sourceImage.Save(imageFile, ImageFormat.Jpeg);
                        break;

                    case ".png":
                        sourceImage.Save(imageFile, ImageFormat.Png);
                        break;

                    case ".gif":
                        sourceImage.Save(imageFile, ImageFormat.Gif);
                        break;

                    case ".bmp":
                        sourceImage.Save(imageFile, ImageFormat.Bmp);
                        break;

                    case ".tiff":
                    case ".tif":
                        sourceImage.Save(imageFile, ImageFormat.Tiff);
                        break;

                    default:
                        sourceImage.Save(imageFile, ImageFormat.Jpeg);
                        break;
                }

                 return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Maps an orientation number given as text to a RotateFlipType; for example "6" gives
        /// Rotate90FlipNone and "3" gives Rotate180FlipNone. The values 0 and 1, and any integer
        /// outside 0 to 8, give no change. int.Parse throws on text that is not an integer.
        /// </summary>
        private System.Drawing.RotateFlipType convertOrientationToFlipType(string orientation)
        {
            switch (int.Parse(orientation))
            {
                case 0: return System.Drawing.RotateFlipType.RotateNoneFlipNone;
                case 1: return System.Drawing.RotateFlipType.RotateNoneFlipNone;
                case 2: return System.Drawing.RotateFlipType.RotateNoneFlipX;
                case 3: return System.Drawing.RotateFlipType.Rotate180FlipNone;
                case 4: return System.Drawing.RotateFlipType.Rotate180FlipX;
                case 5: return System.Drawing.RotateFlipType.Rotate90FlipX;
                case 6: return System.Drawing.RotateFlipType.Rotate90FlipNone;
                case 7: return System.Drawing.RotateFlipType.Rotate270FlipX;
                case 8: return System.Drawing.RotateFlipType.Rotate270FlipNone;
            }

            return System.Drawing.RotateFlipType.RotateNoneFlipNone;
        }
    }
}
