/*
 * Classifies a stream format name as audio or video by looking it up in one of two fixed lists of
 * names. The lists are filled and sorted once in the static constructor, and each check is a
 * binary search over its sorted list, so a name counts only if it matches an entry exactly under
 * the default string comparison.
 */
namespace Ellemex.Framework.MediaLibrary {
  using System;
  using System.Data.Common;
  using System.Diagnostics.CodeAnalysis;
  using Ellemex.Framework.MediaLibrary.Helper;
  using Ellemex.Framework.SmmBasics;

  internal static class StreamFormats {
    private static string[] audioFormats;
    private static string[] videoFormats;

    static StreamFormats() {
      audioFormats = new string[] {
        "HDA",
        "HDA_HD",
        "HDA_HD_Lossless",
        "AAC",
        "AC3",
        "ACELP",
        "ADPCM",
        "ALAC",
        "ALAW",
        "AMR",
        "AMR-WB",
        "DRA",
        "FLAC",
        "ENCA",
        "EVRC",
        "G719",
        "G726",
        "GSM0610",
        "LPCM",
        "MIDI",
        "MONKEYSAUDIO",
        "MPEG",
        "MPEG1_L1",
        "MPEG1_L2",
        "MPEG1_L3",
        "MPEG25_L1",
        "MPEG25_L2",
        "MPEG25_L3",
        "MPEG2_L1",
        "MPEG2_L2",
        "MPEG2_L3",
        "MPEG4_ALS",
        "MPEG_L3",
        "MULAW",
        "NSLA",
        "PCM",
        "QCELP",
        "QCLEP",
        "QDM1",
        "QDM2",
        "SDDS",
        "SLS",
        "SMV",
        "TRUESPEECH",
        "VORBIS",
        "WMA",
        "WMA_LL",
        "WMA_VOICE9",
        "UNKNOWN"
      };

      videoFormats = new string[] {
        "DVSD",
        "APPLE_RLE",
        "ROADPIZZA",
        "AVCP",
        "CINEFORM_HD",
        "CINEPAK",
        "DIRAC",
        "DIVX",
        "DVCPRO_HD",
        "ENCV",
        "FFV1",
        "FLIC",
        "HuffYUV",
        "INTEL_INDEO",
        "MATROX_105",
        "MJPEG",
        "MPEG1",
        "MPEG2",
        "MPEG4_H261",
        "MPEG4_H263",
        "MPEG4_H264",
        "MPEG4_P2",
        "MPEGH_H265",
        "MS_RLE",
        "MS_VIDEO1",
        "SHEER",
        "SMV_JPEG",
        "SVQ1",
        "SVQ3",
        "THEORA",
        "UNCOMPRESSED",
        "VC1",
        "VOODDO_UNCOMPRESSED",
        "VP6",
        "VP8",
        "VP9",
        "WMV",
        "WMV3AP",
        "XVID"
      };

      // Array.BinarySearch assumes ascending order under the same default comparer, and the lists
      // are written unsorted, so without these sorts lookups would miss entries.
      Array.Sort(audioFormats);
      Array.Sort(videoFormats);
    }

    public static bool IsAudioStream(string format) {
      // A hit returns a non-negative index; a miss returns the bitwise complement of the insertion
      // point, which is negative, so the result is false.
      return Array.BinarySearch(audioFormats, format) >= 0;
    }

    public static bool IsVideoStream(string format) {
      return Array.BinarySearch(videoFormats, format) >= 0;
    }
  }
}
