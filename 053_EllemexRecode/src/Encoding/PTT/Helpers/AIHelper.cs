namespace Ellemex.Recode.Encoding.PTT.Helpers
{
    using NMTTranscoderLib;
    using System;
    using System.Runtime.InteropServices;
    using Ellemex.Recode.Helper;

    /// <summary>
    /// Probes the GPU for AI upscaling through the capability COM object, first for DirectML and
    /// then for NVIDIA.
    /// </summary>
    public class AIHelper
    {
        /// <summary>
        /// Checks whether the machine is able to run AI upscaling.
        /// </summary>
        /// <param name="aiDevice">Name of the device used for AI processing</param>
        /// <param name="supportDirectML">Set if a DirectML capable device was found</param>
        /// <returns>number of capable devices, or the NVIDIA support flag</returns>
        public static int CheckGeneralCapbility(out string aiDevice, out bool supportDirectML)
        {
            // A return of 0 means no capable device; aiDevice keeps its placeholder text unless a
            // device name is found.
            int capability = 0;
            supportDirectML = false;
            aiDevice = "Your Device";
            try
            {
                INMCheckGPUCapabilityAISR gpuCheck = new NMCheckGPUCapabilityAISRClass();
                if (gpuCheck != null)
                {
                    gpuCheck.CheckCapability();
                    if (gpuCheck.Count > 0)
                    {
                        supportDirectML = true;
                        // The DirectML device count is returned, and the name comes from the first
                        // device only.
                        capability = gpuCheck.Count;
                        aiDevice = gpuCheck.get_NameByIndex(0);
                    }
                    else
                    {
                        // Only bit 1 is kept, so the caller sees 1 or 0 and the driver, engine and
                        // runtime hints are dropped.
                        capability = CheckNvidiaCapability(out aiDevice) & 1;
                    }
                    Marshal.ReleaseComObject(gpuCheck);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the DirectML probe, including creating the COM object, falls back
                // to the NVIDIA check.
                capability = CheckNvidiaCapability(out aiDevice) & 1;
                Locator.Instance.SimpleLogger.WriteException(ex);
            }
            return capability;
        }

        /// <summary>
        /// Checks the NVIDIA AI upscaling support.
        /// </summary>
        /// <param name="nvDevice">Name of the NVIDIA device</param>
        /// <returns>
        /// bit flags: 1 = supported, 2 = driver update needed, 4 = engine build needed, 8 = runtime installation needed
        /// </returns>
        public static int CheckNvidiaCapability(out string nvDevice)
        {
            // Bits are added from the four flags; for example supported with a driver update
            // needed gives 1 + 2 = 3. Each flag must be 0 or 1, or the bits overlap.
            int capability = 0;
            // Empty when the check fails or reports no name.
            nvDevice = "";
            try
            {
                INMCheckGPUCapabilityAISR gpuCheck = new NMCheckGPUCapabilityAISRClass();
                if (gpuCheck != null)
                {
                    NvidiaProperty nvidiaProperty = gpuCheck.CheckCapabilityNvidia();
                    capability += nvidiaProperty.canSupportAISR;
                    capability += nvidiaProperty.driverNeedUpdate << 1;
                    capability += nvidiaProperty.engineNeedBuild << 2;
                    capability += nvidiaProperty.runtimeNeedInstall << 3;
                    if (nvidiaProperty.name != null)
                    {
                        nvDevice = nvidiaProperty.name;
                    }
                    Marshal.ReleaseComObject(gpuCheck);
                }
            }
            catch (Exception ex)
            {
                Locator.Instance.SimpleLogger.WriteException(ex);
            }
            return capability;
        }
    }
}
