/*
 * Collects hardware details on a background thread: HEVC extension support, GPU names, per-GPU
 * encoder limits, physical memory, CPU name and system-disk space. DoWork runs three independent
 * try blocks. The first picks a GPU name from the exporter or from WMI. The second reprobes the
 * cached encoder-limit configuration when the set of installed GPUs differs. The third stores CPU,
 * GPU and memory text in the editing configuration and publishes all the values to the UI as an
 * EditingLoadedEvent. LoadCompleted is raised on the UI thread when the worker ends, and the
 * handlers are then removed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Management;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;
using MFEditing;
using Microsoft.Win32;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Editing.Interface;

namespace SelleVan.AssetsManager.AssetsLoader
{
    /// <summary>
    /// Hardware Capability loader for VE from filters
    /// </summary>
    internal sealed class GpuCapbilityLoader : ILoader
    {
        /// <summary>
        /// Marker that IsThumbnailFile looks for in file names.
        /// </summary>
        private const string thumbnailSymbol = "_THUMB";

        public event RunWorkerCompletedEventHandler LoadCompleted;

        public void LoadAsync()
        {
            var worker = new BackgroundWorker();
            // Assign the event handlers.
            worker.RunWorkerCompleted += RunWorkerCompleted;
            worker.DoWork += DoWork;
            worker.ProgressChanged += ProgressChanged;
            worker.WorkerReportsProgress = true;
            // Start the worker thread.
            worker.RunWorkerAsync();
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Only GraphicsAsset reports are used; each one is added to the graphics category
            // through the dispatcher's TryInvoke.
            if (Application.Current == null)
            {
                return;
            }
            GraphicsAsset asset = e.UserState as GraphicsAsset;
            if (asset != null)
            {
                // Post update UI request
                Application.Current.Dispatcher.TryInvoke(DispatcherPriority.Normal,
                    (Action) (
                    () => { AssetHelper.AddGraphicAsset(asset); //Add to MyGraphics category
                    }));
            } 
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // Stays false when the sender is not a worker. Failures inside the three try blocks
            // are swallowed, so the method otherwise ends with true.
            e.Result = false;

            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker == null)
            {
                return;
            }
            // Fallback text, kept when neither the exporter nor WMI supplies a name.
            string gpuInfoString = "Unknown GPU";

            // This probe runs outside any try block, so an exception here ends DoWork and reaches
            // RunWorkerCompleted as e.Error.
            IMFCodecDetect detect = new MFCodecDetectClass();
            bool hevcCap = detect.CheckVideoExtension(VideoExtensions.PR_HEVCExtension);

            //get the name of the first render device
            try
            {
                ITimelineExporter exporter = new TimelineExporterClass();
                uint gpuDeviceCount = exporter.GetGPUDeviceCount();
                // Exporter device 0 is preferred. WMI's Win32_VideoController is queried only when
                // the exporter reports no device, and the first non-empty VideoProcessor value is
                // taken.
                if (gpuDeviceCount > 0)
                {
                    gpuInfoString = exporter.GetGPUName(0);
                }
                else
                {
                    var searcher = new ManagementObjectSearcher("select * from WIN32_VideoController");
                    foreach (ManagementObject videoController in searcher.Get())
                    {
                        object processor = videoController["VideoProcessor"];
                        if (processor != null)
                        {
                            string processorName = processor.ToString();
                            if (processorName.Length > 0)
                            {
                                gpuInfoString = processorName;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            NVTrace.TraceOutput("Load HEVC cap:{0}", hevcCap);

            //check render device count
            try
            {
                ITimelineExporter exporter = new TimelineExporterClass();
                uint gpuDeviceCount = exporter.GetGPUDeviceCount();
                NVTrace.TraceOutput("Load {0} gpu from system ", gpuDeviceCount);

                // All device names joined without separators act as a fingerprint of the installed
                // GPUs; for example, names "A" and "B" give "AB".
                string gpuNameString = "";
                for (uint i = 0; i < gpuDeviceCount; i++)
                {
                    gpuNameString += exporter.GetGPUName(i);
                }

                //get codec id info
                Guid H264CodecID = exporter.GetCodecID("H264");
                Guid H265CodecID = exporter.GetCodecID("HEVC");
                EditingSolution.EncodingConfig.H264CodecString = H264CodecID.ToString();
                EditingSolution.EncodingConfig.H265CodecString = H265CodecID.ToString();

               
                //check config limit file
                bool bLoadLimitFile = true;
                // Stored limits are reused only when the config loads, was saved for the same
                // fingerprint and holds at least one limit; otherwise every limit is probed again.
                bLoadLimitFile = EditingSolution.EncodingConfig.LoadConfig();
                if (bLoadLimitFile)
                {
                   if (EditingSolution.EncodingConfig.AllGPUNameString != gpuNameString)
                   {
                       bLoadLimitFile = false;
                   }
                }

                if (!bLoadLimitFile || EditingSolution.EncodingConfig.GetCount() == 0)
                {
                    EditingSolution.EncodingConfig.AllGPUNameString = gpuNameString;

                    // Limits are checked for both codecs before any are read, and the old entries
                    // are cleared so that the new set replaces them.
                    exporter.CheckAllEncLimits(H264CodecID);
                    exporter.CheckAllEncLimits(H265CodecID);

                    EditingSolution.EncodingConfig.ClearAll();

                    // Device id 0 is stored under the name SOFTWARE; each GPU is then queried by
                    // its LUID and stored under its own name.
                    EncLimits H264EncoderLimit = exporter.GetEncLimits(0, H264CodecID, 0);
                    EncLimits H265EncoderLimit = exporter.GetEncLimits(0, H265CodecID, 0);
                    EditingSolution.EncodingConfig.AddLimit(H264EncoderLimit, "SOFTWARE");
                    EditingSolution.EncodingConfig.AddLimit(H265EncoderLimit, "SOFTWARE");

                    //add gpu info into config
                    for (uint i = 0; i < gpuDeviceCount; i++)
                    {
                        ulong uid = exporter.GetGPULUID(i);
                        EncLimits tempH264Limit = exporter.GetEncLimits(uid, H264CodecID, 0);
                        EncLimits tempH265Limit = exporter.GetEncLimits(uid, H265CodecID, 0);
                        string gpuName = exporter.GetGPUName(i);
                        EditingSolution.EncodingConfig.AddLimit(tempH264Limit, gpuName);
                        EditingSolution.EncodingConfig.AddLimit(tempH265Limit, gpuName);
                    }

                    // Appends each GPU name followed by ';' to gpuInfoString, which still holds
                    // the name chosen in the first try block; this happens only when the limits
                    // were reprobed.
                    for (uint i = 0; i < gpuDeviceCount; i++)
                    {
                        string gpuName = exporter.GetGPUName(i);
                        gpuInfoString += gpuName;
                        gpuInfoString += ";";
                    }
                    // Saves only when the full set is present, two SOFTWARE entries plus two per
                    // GPU: with 2 GPUs, GetCount must be 6.
                    if (EditingSolution.EncodingConfig.GetCount() == gpuDeviceCount * 2 + 2)
                    {
                        EditingSolution.EncodingConfig.Save();
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // Print output hardware information based on the existing computer
             
                // size Unit GB
                double phyRamSize = (NativeMethods.GetAvailableMemorySize().TotalPhysical*1.0/1024/1024/1024);
                // TotalPhysical is divided by 1024 three times and rounded up, so 8,600,000,000
                // gives about 8.01 and therefore "9"; the invariant culture fixes the number
                // format.
                string memPhysicalSize = Math.Ceiling(phyRamSize).ToString(CultureInfo.InvariantCulture);

                //cpu
                string cpuName = NativeMethods.GetCPUName();
                // disk
                string discSpaceMB = NativeMethods.GetSysDiskSpace().ToString(CultureInfo.InvariantCulture);
                
                // Only the CPU, GPU and memory text are compared with the stored configuration and
                // overwritten when they differ; disk space is only published.
                bool bChanged = false;
                if (EditingSolution.Configuration.Editing.CPUInfo != cpuName)
                {
                    EditingSolution.Configuration.Editing.CPUInfo = cpuName;
                    bChanged = true;
                }
                if (EditingSolution.Configuration.Editing.GPUInfo != gpuInfoString)
                {
                    EditingSolution.Configuration.Editing.GPUInfo = gpuInfoString;
                    bChanged = true;
                }

                if(EditingSolution.Configuration.Editing.MemoryInfo != memPhysicalSize)
                {
                    EditingSolution.Configuration.Editing.MemoryInfo = memPhysicalSize;
                    bChanged = true;
                }

                // Asynchronously notify the UI
                if (Application.Current != null)
                {
                    // Post update UI request
                    Application.Current.Dispatcher.TryInvoke(DispatcherPriority.Normal,
                        (Action) (
                        () =>
                        {
                            // Built on the UI thread from the captured strings as alternating
                            // label and value pairs in the order CPU, GPU, RAM, DISK, and
                            // published with LoadError.HardwareCheckingFailed.
                            var args = new System.Collections.Generic.List<string>();
                            args.Add("CPU");
                            args.Add(cpuName);
                            args.Add("GPU");
                            args.Add(gpuInfoString);
                            args.Add("RAM");
                            args.Add(memPhysicalSize);
                            args.Add("DISK");
                            args.Add(discSpaceMB);

                            EditingSolution.GetEvent<EditingLoadedEvent>().Publish(new EditingLoadedEventArgs(LoadError.HardwareCheckingFailed, args));
                        }));
                }
            }
            catch (Exception)
            {
            }

            e.Result = true;
        }

        
        private static bool IsThumbnailFile(string filePath)
        {
            // True only when _THUMB, ignoring case, appears after the first character of the
            // file-name part. "clip_thumb.png" finds it at index 4 and returns true, while
            // "_THUMB.png" finds it at index 0 and returns false.
            if (filePath.Substring(filePath.LastIndexOf('\\') + 1).IndexOf(thumbnailSymbol, StringComparison.OrdinalIgnoreCase) > 0)
            {
                return true;
            }

            return false;
        }

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Without an application, the method returns before raising LoadCompleted or unhooking
            // the worker.
            if (Application.Current == null)
            {
                return;
            }
            if (LoadCompleted != null)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    (Action) (() => LoadCompleted.Invoke(this, e)));
            }

            var worker = sender as BackgroundWorker;
            if (worker != null)
            {
                worker.RunWorkerCompleted -= RunWorkerCompleted;
                worker.DoWork -= DoWork;
                worker.ProgressChanged -= ProgressChanged;
            }
        }
    }
}
