/*
 * Base class for image edits. Each subclass supplies one native operation through CreateOperation.
 * Apply appends that operation to the image's operation list, while Preview and PreviewDirect
 * render it once without keeping it. After each of these uses, a COM operation object is released.
 * The three factories are created once in the static constructor and shared by every subclass.
 * Equality depends only on the concrete type.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using CalmeVan;
using ImageProcessLib;

namespace CalroRix
{
    [Serializable]
    public abstract class ImageEditOperation
        : IEquatable<ImageEditOperation>
    {
        /// <summary>
        /// These factory fields stay null if the static constructor's creation throws. The shown
        /// subclasses would then fail with a NullReferenceException inside CreateOperation.
        /// </summary>
        private static INMImageFactory imageFactory;
        private static ImageOperationFactoryClass operationFactory;
        private static INMImageEffectFactory effectsFactory;
        /// <summary>
        /// The result may be null. Apply then adds nothing, whereas both preview methods still pass
        /// the null on to the image.
        /// </summary>
        protected abstract INMImageOperation CreateOperation(INMImageManager image);

        public virtual void Apply(INMImageManager image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            INMImageOperation operation = CreateOperation(image);
            if (operation != null)
            {
                image.OperationList.AddOperation(operation);
                // The operation is released right after it is added, so this method keeps no
                // reference to it.
                if (System.Runtime.InteropServices.Marshal.IsComObject(operation)) System.Runtime.InteropServices.Marshal.ReleaseComObject(operation);
            }
        }

        public virtual Stream Preview(INMImageManager image)
        {
            // A default Size is 0×0, and it is passed on to CalculateTargetSize unchanged.
            return Preview(image, new Size());
        }

        public virtual Stream Preview(INMImageManager image, Size frameSize)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            // The adapter wraps a fresh MemoryStream as the preview's output. DetachOriginal
            // returns the inner stream before the using block disposes the adapter, and the caller
            // owns that stream.
            using (StreamAdapter mem = new StreamAdapter(new MemoryStream()))
            {                
                INMImageOperation operation = CreateOperation(image);
                image.Preview(operation, ImageProcess_ImageFormat.ImageProcess_ImageFormatJPEG, image.CalculateTargetSize(frameSize), mem);
                if (operation != null && System.Runtime.InteropServices.Marshal.IsComObject(operation))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(operation);
                }

                return mem.DetachOriginal();
            }
        }

        public virtual INMImageData PreviewDirect(INMImageManager image, Size frameSize)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            INMImageOperation operation = CreateOperation(image);
            ImageProcess_PixelFormat pixelFormat = ImageProcess_PixelFormat.ImageProcess_PixelFormatRGB;
            // An image with alpha is rendered as RGBA so its transparency survives; an image
            // without alpha gets plain RGB.
            if (image.HasAlphaChannel)
                pixelFormat = ImageProcess_PixelFormat.ImageProcess_PixelFormatRGBA;
            INMImageData data = image.PreviewDirect(operation, pixelFormat, image.CalculateTargetSize(frameSize));
            if (operation != null && System.Runtime.InteropServices.Marshal.IsComObject(operation))
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(operation);
            }
            return data;
        }

        /// <summary>
        /// Unlike Apply and the previews, this method does not release the operation, so the caller
        /// owns the COM object it returns.
        /// </summary>
        public INMImageOperation GetNMImageOperation(INMImageManager image)
        {
            return CreateOperation(image);
        }

        public virtual bool DoesAffectZoom
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsTrial
        {
            get
            {
                return false;
            }
        }

        public virtual bool UseBackground
        {
            get
            {
                return false;
            }
        }

        public virtual string AppName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual bool HasThumbnail
        {
            get
            {
                return false;
            }
        }

        public virtual ImageSource Thumbnail
        {
            get
            {
                return null;
            }
        }

        public virtual bool HasDisplayName
        {
            get
            {
                return true;
            }
        }

        protected static INMImageFactory ImageFactory
        {
            get
            {
                return imageFactory;
            }
        }

        public static INMImageOperationFactory OperationFactory
        {
            get
            {
                return operationFactory;
            }
        }

        protected static INMImageEffectFactory EffectsFactory
        {
            get
            {
                return effectsFactory;
            }
        }

        public override int GetHashCode()
        {
            // The hash depends only on the type, which matches Equals, so equal operations always
            // hash alike.
            return GetType().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ImageEditOperation);
        }

        public virtual bool Equals(ImageEditOperation other)
        {
            if (other == null)
            {
                return false;
            }
            // Only the exact runtime type is compared. Two RotateLeftOperation instances are
            // equal, while RotateLeftOperation and RotateRightOperation are not.
            return GetType() == other.GetType();
        }


        static ImageEditOperation()
        {
            try
            {
                imageFactory = new ImageFactoryClass();
                operationFactory = new ImageOperationFactoryClass();
                effectsFactory = new NMImageEffectsFactoryClass();
                // Sets the software metadata on the image factory to the application title string.
                imageFactory.SetSoftwareMetadata(CalmeVan.Resources.Strings.IDS_APPLICATION_TITLE);
            }
            catch (Exception E)
            {
                // The error is only traced, and any factory not yet assigned stays null for the
                // rest of the process.
                CalmeVan.MHStackTrace.Instance.Trace(E);
            }
        }
    }
}
