/*
 * Enums for media player settings: tracker shapes, and codes for audio channel layout, frame
 * structure, frame rate, aspect ratio and TV format.
 */
using System.Windows;
using System.Windows.Threading;

namespace SelleVan.Common
{
	public enum TrackerShape
    {
		None,
		RectangleShape,
		CircleShape,
		Rectangle = RectangleShape,
		Ellipse = CircleShape,
		// 040's names of the same shapes; FreeForm is a shape of its own.
		NONE = None,
		none = None,
		RECTANGLE = RectangleShape,
		Circle = CircleShape,
		ELLIPSE = CircleShape,
		/// <summary>
		/// Takes the value after ELLIPSE, so FreeForm is 3, distinct from None 0, RectangleShape 1
		/// and CircleShape 2.
		/// </summary>
		FreeForm,
	}
  	public enum NMDChannels
    {
		NMD_CH_UNKNOWN,
		NMD_CH_MONO,
		NMD_CH_STEREO,
		NMD_CH_3,
		NMD_CH_4_0,
		NMD_CH_5_0,
		NMD_CH_5_1,
		/// <summary>
		/// Member values are positions, not channel counts: NMD_CH_5_1 is 6, and this alias equals
		/// NMD_CH_STEREO, which is 2.
		/// </summary>
		NMD_AUDIO_CHANNELS_2 = NMD_CH_STEREO
	}

    public enum NMDFrameStruct
    {
        NMD_FS_UNKNOWN,
        NMD_FS_Progressive,
        NMD_FS_Interlaced
    }

    public enum NMDFrameRate
    {
        NMD_FR_UNKNOWN,
        NMD_FR_CUSTOM,
        NMD_FR_23_976,
        NMD_FR_24,
        NMD_FR_25,
        NMD_FR_29_97,
        NMD_FR_50, 
        NMD_FR_59_94
    }

    public enum NMDAspectRatio
    {
        NMD_AR_UNKNOWN, 
        NMD_AR_4x3,      
        NMD_AR_16x9,    
        NMD_AR_221x100,  
        NMD_AR_Square,  
        NMD_AR_2x1, 
        NMD_AR_9x16
    }

    public enum NMDTVFormat
    {
        NMD_TF_UNKNOWN, NMD_TF_NTSC, NMD_TF_PAL, NMD_TF_SECAM
    }
}
