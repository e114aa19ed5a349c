using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DorleRex.ViewModels;

namespace DorleRex.Thumbnails
{
    /// <summary>
    /// 
    /// </summary>
    public sealed class FrameSource : IXmlSerializable
    {
        #region public fields

        /// <summary>
        /// Binding data source - Local File path
        /// </summary>
        public Uri FrameOnLocal
        { get; set; }

        /// <summary>
        /// Decoded image cache; null until FrameImage first loads it, and again after Dispose.
        /// </summary>
        private BitmapImage _image;

        private Rotation _imageRotation;

        /// <summary>
        /// The first read decodes and caches the file. A missing file or a load error returns null
        /// without caching, so the next read tries again.
        /// </summary>
        public ImageSource FrameImage
        {
            get
            {
                //creates BitmapImage if it's null.
                if (this._image == null)
                {
                    if (this.FrameOnLocal != null)
                    {
                        if (this.FrameOnLocal.IsFile && !File.Exists(this.FrameOnLocal.LocalPath))
                        {
                            MHStackTrace.Instance.TraceMessage("Cannot find the thumbnail file {0}", this.FrameOnLocal.LocalPath);
                            return null;
                        }

                        try
                        {
                            this._image = new BitmapImage();
                            _image.BeginInit();
                            // OnLoad reads the whole file during EndInit, so the file is not held
                            // open afterwards.
                            _image.CacheOption = BitmapCacheOption.OnLoad;
                            _image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                            _image.UriSource = this.FrameOnLocal;
                            // Rotation is applied at load; changing ImageRotation later has no
                            // effect until Dispose clears the cached image.
                            _image.Rotation = this._imageRotation;
                            _image.EndInit();
                            // Frozen so the image can be used from a thread other than the one
                            // that loaded it.
                            _image.Freeze();
                        }
                        catch (Exception ex) //Just in case later found it lead to errors
                        {
                            MHStackTrace.Instance.TraceMessage("Fail to init BitmapImage. Exception: {0}", ex.Message);
                            this._image = null;
                            return this._image;
                        }
                    }
                }

                return _image;
            }
        }

        /// <summary>
        /// Drops the cached image; the next FrameImage read loads the file again.
        /// </summary>
        public void Dispose()
        {
            if (this._image != null)
            {
                //it does not have Dispose method in WPF4.0.
                this._image = null;
            }
        }

        /// <summary>
        /// Binding data source - Position with seconds.
        /// </summary>
        public long Position
        { get; set; }

        /// <summary>
        /// Binding data source - real frame width, not the target one.
        /// </summary>
        public int Width
        {
            get
            {
                // Reading Width or Height loads the image if needed and gives 0 when it cannot.
                // Values are device-independent units, equal to pixels only for 96 DPI images.
                if (FrameImage != null)
                    return (int)(FrameImage.Width);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Binding data source - real frame height, not the target one.
        /// </summary>
        public int Height
        {
            get
            {
                if (FrameImage != null)
                    return (int)FrameImage.Height;
                else
                    return 0;
            }
        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        public Rotation ImageRotation
        {
            get { return this._imageRotation; }
            set
            {
                this._imageRotation = value;
            }
        }

        #region public methods

        #region public methods

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsFrameAvailable()
        {
            // True only when FrameOnLocal is set and its file exists at the time of the call.
            if (FrameOnLocal == null || !File.Exists(FrameOnLocal.LocalPath))
                return false;
            return true;
        }
        #endregion

        #region IxmlSerializable interface methods
        /// <summary>
        /// Implements IXmlSerializable interface method.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            //Don't store position, because it is in xml.

            writer.WriteStartElement("FrameOnLocal");
            // FrameOnLocal must be set. Writing Width and Height loads the image.
            writer.WriteString(this.FrameOnLocal.LocalPath);
            writer.WriteEndElement();

            writer.WriteStartElement("Width");
            writer.WriteValue(this.Width);
            writer.WriteEndElement();

            writer.WriteStartElement("Height");
            writer.WriteValue(this.Height);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Implements IXmlSerializable interface method.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            //Read mediaSource start tag
            bool wasEmpty = reader.IsEmptyElement;
            // Moves past the wrapper element; an empty wrapper leaves FrameOnLocal unset.
            reader.Read();

            if (wasEmpty)
                return;

            reader.ReadStartElement("FrameOnLocal");
            string filePath = reader.ReadString();
            // The stored path must be absolute, since new Uri(string) rejects relative paths.
            this.FrameOnLocal = new Uri(filePath);

            reader.ReadEndElement();

            reader.ReadStartElement("Width");
            reader.ReadEndElement();

            reader.ReadStartElement("Height");
            reader.ReadEndElement();


            //Read end tag
            reader.ReadEndElement();
        }

        /// <summary>
        /// Implements IXmlSerializable interface method.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }
        #endregion
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a FrameSource with specified file path on local disk.
        /// </summary>
        /// <param name="framePath">
        /// Path of thumbnail image on disk.
        /// </param>
        public FrameSource(string framePath)
        {
            // Throws for a null or relative path, as Uri(string) does.
            this.FrameOnLocal = new Uri(framePath);
            this.Position = 0;
        }

        /// <summary>
        /// Constructs a FrameSource with specified file path and position in media.
        /// </summary>
        /// <param name="framePath">Path of thumbnail image</param>
        /// <param name="position">Position of frame in media.</param>
        public FrameSource(string framePath, long position)
        {
            this.FrameOnLocal = new Uri(framePath);
            this.Position = position;
        }
        /// <summary>
        /// Constructs a FrameSource with specified image file on local disk
        /// </summary>
        /// <param name="frameOnLocal">
        /// Path of thumbnail image on disk.
        /// </param>
        public FrameSource(Uri frameOnLocal)
        {
            if (frameOnLocal == null)
                throw new ArgumentNullException("frameOnLocal");

            this.FrameOnLocal = frameOnLocal;
            this.Position = 0;
        }
        /// <summary>
        /// Constructs a FrameSource with specified image file on local disk
        /// and position in media.
        /// </summary>
        /// <param name="frameOnLocal"></param>
        /// <param name="position"></param>
        public FrameSource(Uri frameOnLocal, long position)
        {
            if (frameOnLocal == null)
                throw new ArgumentNullException("frameOnLocal");

            this.FrameOnLocal = frameOnLocal;
            this.Position = position;
        }

        /// <summary>
        /// 
        /// </summary>
        public FrameSource()
        {
            // Needed by XML serialization; FrameOnLocal stays null until ReadXml or a setter
            // assigns it.
            this.Position = 0;
        }

        #endregion
    }
}
