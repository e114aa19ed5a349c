using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Base class of an encoder container that will contain at least one IEncoder <br />
    /// This class is intended to be overriden by media source specific implementations <br />
    /// Any media source container implementation can only manage one <code>IEncoder</code> at a time
    /// </summary>
    public abstract class EncoderContainer : IEncoderContainer
    {
        protected IEncoder _default;

        /// <summary>
        /// Returns an IEncoder for a specific media container, be it a media file or a media title
        /// </summary>
        /// <returns> IEncoder </returns>
        public abstract IEncoder this[IItem mediaItem] { get;}

        /// <summary>
        /// Returns all <code>IEncoders</code> that are managed by this instance
        /// </summary>
        public abstract IEnumerable<IEncoder> Encoders { get; }

        public abstract string DumpSettings();

        /// <summary>
        /// Default encoder that is also represented in the Encoders list
        /// In case no first encoder was found in the derived class base class Encoder instance will return
        /// </summary>
        public IEncoder Default 
        { 
            get
            {
                // Encoders is consulted first, so a derived class that lists its own encoders
                // decides which one is the default; _default is only the fallback when that
                // sequence is empty.
                return Encoders.FirstOrDefault() ?? _default;                
            }
            protected set
            {
                // Setting Default only stores the fallback; the getter can still return a
                // different encoder if the derived class lists one first.
                _default = value;                
            }
        }

        /// <summary>
        /// GUID of profile that CAN be used to create this container 
        /// </summary>
        public string ProfileGUID { get; private set; }

        /// <summary>
        /// Container format of profile that can be used to create this container 
        /// </summary>
        public ContainerFormats ContainerID { get; private set; }

        /// <summary>
        /// Initializes the basic functionality of the container class
        /// </summary>
        /// <param name="baseProfile">Profile that determines the encoders as well as their default properties</param>
        protected EncoderContainer(RecodeBaseProfile baseProfile)
        {
            // Only the profile GUID and container format are kept here; derived classes must hold
            // the profile themselves if they need more of it.
            ProfileGUID = baseProfile.GUID;
            ContainerID = baseProfile.ContainerID.ID;            
        }

        /// <summary>
        /// Creates an encoder containers for the given base profile and media source
        /// </summary>
        /// <param name="baseProfile"> Profile that determines the basic encoding parameters </param>
        /// <param name="mediaSource"> MediaSource to derive the source specific container from </param>
        /// <returns> Instance of a derived class of EncoderContainer or null </returns>
        public static EncoderContainer CreateEncoderContainer(RecodeBaseProfile baseProfile, IMediaSource mediaSource)
        {
            EncoderContainer container = null;

            // The container type depends only on the video format: VobDVD gets the single shared
            // DVD encoder, every other format gets per-title handling for the given media source.
            if (baseProfile.VideoFormatID.ID == CommonContracts.Encoding.VideoEncoding.VobDVD)
            {
                container = new PttDvdEncoderContainer(baseProfile);
            }
            else
            {
                container = new PttFileEncoderContainer(baseProfile, mediaSource);
            }

            // A container whose Default could not be created is discarded, so callers get either a
            // usable container with a default encoder or null.
            return container != null && container.Default != null ? container : null;
        }

        /// <summary>
        /// Initializes the encoder for the given item
        /// </summary>
        /// <param name="item"></param>
        public virtual void InitEncoderForItem(IItem item) {}
    }
}
