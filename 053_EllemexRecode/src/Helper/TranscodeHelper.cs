/*
 * Static helpers over the transcoder library: hardware acceleration discovery, profile creation,
 * source configuration and traversal of the item configurator tree. The two OOP methods run their
 * in-process counterpart through OutOfProcess.Default.Invoke, trace any exception as a warning and
 * return null. The in-process enumerators swallow their own exceptions and return whatever they
 * gathered. CreateAccelerationEnumerator also writes IsInterlacedForATI as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Ellemex.Recode.Properties;
using Ellemex.Framework.Oops;
using Ellemex.Recode.Encoding.PTT.Helpers;
using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts;
using Ellemex.Framework.GlobalThumbnailProvider;
using Ellemex.Recode.CommonContracts.Encoding;
using System.Drawing.Imaging;
using Ellemex.Recode.CommonContracts.Mpo;

namespace Ellemex.Recode.Helper
{
    public static class TranscodeHelper
	  {
        /// <summary>
        /// Set only by CreateAccelerationEnumerator, and only when the ATI type is listed and
        /// supported; otherwise it keeps its earlier value.
        /// </summary>
        public static bool IsInterlacedForATI { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static IEnumerable<HardwareAccelerationItem> CreateAccelerationEnumeratorOOP()
        {
            try
            {
                // An exception here has its message traced and produces null, so callers see null
                // rather than an empty sequence.
                return OutOfProcess.Default.Invoke<IEnumerable<HardwareAccelerationItem>>(CreateAccelerationEnumerator);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceWarning(e.Message);
            }

            return null;
        }

        public static H265HWASupport CetHWA265EnumeratorOOP() 
        {
            try
            {
                // Same pattern as CreateAccelerationEnumeratorOOP: a traced exception yields null
                // instead of an object with zeroed fields.
                return OutOfProcess.Default.Invoke<H265HWASupport>(GetH265HWASupport);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceWarning(e.Message);
            }

            return null;
        }

        public static H265HWASupport GetH265HWASupport()
        {
            // Created before the try so a failure still returns an object. Fields not reached keep
            // 0, so a throw between the three queries leaves a partly filled result.
            H265HWASupport hwaSupport = new H265HWASupport();
            try
            {
                NMGeneralHWAEnumerator hwaEnumerator = new NMGeneralHWAEnumeratorClass();

                if (hwaEnumerator != null)
                {
                    string hevc = "HEVC";
                    int eIntelHWA = (int)NMCodecSupport.eIntelHWA;
                    int eNvidiaHWA = (int)NMCodecSupport.eNvidiaHWA;
                    int eAtiHWA = (int)NMCodecSupport.eAtiHWA;
                    // Each vendor is queried for HEVC with its NMCodecSupport value cast to int,
                    // and the returned ints are stored unchanged.
                    hwaSupport.SupportedINTEL265 = hwaEnumerator.get_CodecSupportHWA(hevc, eIntelHWA);
                    hwaSupport.SupportedNVIDIA265 = hwaEnumerator.get_CodecSupportHWA(hevc, eNvidiaHWA);
                    hwaSupport.SupportedATI265 = hwaEnumerator.get_CodecSupportHWA(hevc, eAtiHWA);
                }
            }
            catch (Exception)
            { }

            return hwaSupport;
        }

        public static IEnumerable<HardwareAccelerationItem> CreateAccelerationEnumerator()
        {
            // The list is filled in place, so an exception part way through the loop (swallowed
            // below) still returns the items added before it.
            List<HardwareAccelerationItem> items = new List<HardwareAccelerationItem>();

            try
            {
                NMGeneralHWAEnumerator hwaEnumerator = new NMGeneralHWAEnumeratorClass();

                if (hwaEnumerator != null)
                {
                    // Every supported type gets a new item, but only the three known type strings
                    // fill it and add it. Any other type is dropped.
                    for (int i = 0; i < hwaEnumerator.Count; i++)
                    {
                        string hwaType = hwaEnumerator.get_TypeByIndex(i);
                        if (hwaEnumerator.get_IsSupported(hwaType))
                        {
                            HardwareAccelerationItem item = new HardwareAccelerationItem();

                            // Add CUDA
                            if (hwaType == EncoderOptions.NMT_HARDWAREACCELERATION_NVIDIACUDA_TYPE2)
                            {
                                var cudaUltraHD = hwaEnumerator.get_IsSupportUltraHD(hwaType);
                               
                                item.mHardwareAccelerationMode = HardwareAccelerationMode.eHardwareAccelerationModeNVidiaCuda;
                                item.mIsSupport4k = cudaUltraHD;
                                items.Add(item);
                             }
                            // Add ATI
                            else if (hwaType == EncoderOptions.NMT_HARDWAREACCELERATION_ATISTREAM_TYPE2)
                            {
                                bool atiUltraHD = hwaEnumerator.get_IsSupportUltraHD(hwaType);
                                // Only the ATI branch records interlacing, and it goes into the
                                // static property rather than the item.
                                IsInterlacedForATI = hwaEnumerator.get_IsInterlaced(hwaType);
                                item.mHardwareAccelerationMode = HardwareAccelerationMode.eHardwareAccelerationModeAtiStream;
                                item.mIsSupport4k = atiUltraHD;
                                items.Add(item);
                            }
                            // Add Intel
                            else if (hwaType == EncoderOptions.NMT_HARDWAREACCELERATION_INTELMSDK_TYPE2)
                            {
                                var intelUltraHD = hwaEnumerator.get_IsSupportUltraHD(hwaType);
                                item.mHardwareAccelerationMode = HardwareAccelerationMode.eHardwareAccelerationModeIntelMSDK;
                                item.mIsSupport4k = intelUltraHD;
                                items.Add(item);
                            }
                        }
                        
                    }
                }
            }
            catch (Exception)
            { }

            return items;
        }

        /// <summary>
        /// Adds a file to the files the transcoder reads.
        /// </summary>
        public static void AddSourceFile(INMTranscoder transcoder, string path)
        {
            ((INMTranscoderConfiguratorSourceFile)transcoder.GetTranscoderSource().GetSourceConfigurator(Constants.Configurator.SourceFile)).AddSourceFile(path);
        }

        /// <summary>
        /// The folder where the transcoder writes outputs whose names hold no folder.
        /// </summary>
        public static void SetTargetFolder(INMTranscoder transcoder, string folder)
        {
            // The cast result is the transcoder object itself, so unlike the option helpers it is
            // not released here. A transcoder without this interface is left unchanged.
            var option = transcoder as INMTranscoderOptionTargetFolder;
            if (option != null)
            {
                option.SetTargetFolder(folder);
            }
        }

        /// <summary>
        /// Makes the file or folder the transcoder's only source.
        /// </summary>
        public static void SetSourcePath(INMTranscoder transcoder, string path)
        {
            ((INMTranscoderConfiguratorSourceFile)transcoder.GetTranscoderSource().GetSourceConfigurator(Constants.Configurator.SourceFile)).SetSourcePath(path);
        }

        public static INMTranscoderProfileGeneric CreateProfileNG(string type)
        {
            // Any exception, including failure to create the factory, gives null.
            try
            {
                INMProfileFactoryGeneric factory = new NMProfileFactoryGenericClass();
                return factory.CreateProfileByType(type);
            }
            catch (Exception) { }

            return null;
        }

        public static INMTranscoderProfileGeneric CreateProfileFromXml(string xmlData)
        {
            try
            {
                // As in CreateProfileNG, any exception from the factory or the XML call gives
                // null.
                INMProfileFactoryGeneric factory = new NMProfileFactoryGenericClass();
                return factory.CreateProfileByXml(xmlData);
            }
            catch (Exception) { }

            return null;
        }

        public static INMTranscoderProfile CreateProfile(string type)
        {
            // Unlike the two generic factories, nothing is caught here, so errors reach the
            // caller.
            var profileFactory = new NMTranscoderProfileFactoryClass();
            return profileFactory.CreateProfile(type, null);
        }

        /// <summary>
        /// Lazy depth-first, pre-order walk: each child is yielded before its own descendants, so a
        /// root with children A (holding A1) and B yields A, A1, B. A null item yields nothing.
        /// None of the yielded configurators is released here.
        /// </summary>
        public static IEnumerable<INMTranscoderItemConfigurator> Descendants(this INMTranscoderItemConfigurator item)
        {
            if (item != null)
            {
                var id_count = item.GetChildItemCount();
                for (var id_no = 0; id_no < id_count; id_no++)
                {
                    var childItem = item.GetChildItemConfigurator(item.GetChildItemId(id_no));
                    yield return childItem;

                    foreach (var child in childItem.Descendants())
                    {
                        yield return child;
                    }
                }
            } 
        }

        public static IEnumerable<ChaptersHelper.Chapter> GetAllChapters(this INMTranscoder transcoder)
        {
            // Returns null, not an empty sequence, when the transcoder has no root configurator.
            var root = transcoder.GetRootItemConfigurator();
            IEnumerable<ChaptersHelper.Chapter> chapters = null;
            if (root != null)
            {
                chapters = ChaptersHelper.GetChapters(root, true);
                // The root is released as soon as GetChapters returns, so this method holds no
                // reference to it afterwards.
                Marshal.ReleaseComObject(root);
            }
            return chapters;
        }
    }
}
