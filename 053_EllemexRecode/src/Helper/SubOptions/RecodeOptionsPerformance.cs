/*
 * Holds the CPU priority, processor affinity and hardware AISR preferences, and applies the
 * priority and affinity to the running process. ApplyCPUPerformanceValues is static and reads
 * Locator.Options.PerformanceOptions rather than any particular instance, so the settings must be
 * loaded there before it is called.
 */
using System;
using System.Xml.Linq;
using System.Diagnostics;

using Ellemex.Recode.Utilities;
using Ellemex.Recode.Helper.SubOptions;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper.SubOptions
{
 public class RecodeOptionsPerformance
 {
     /// <summary>
     /// One bit per logical processor: with 4 processors, 1L &lt;&lt; 4 is 16, and 16 minus 1 gives
     /// 15, binary 1111.
     /// </summary>
     public static long MaxAffinityMask = (1L << System.Environment.ProcessorCount) - 1;
     public CPUPriorityOption CPUPriority { get; set; }
     public bool EnableHardwareAISR { get; set; }
     public long ProcessorAffinityMask { get; set; }
     public bool CancelHardwareAISR { get; set; }
     public bool AISREngineDirectML { get; set; }
     /// <summary>
     /// Starts at Low priority with the full affinity mask, so every processor is allowed.
     /// </summary>
     public RecodeOptionsPerformance()
     {
         CPUPriority = CPUPriorityOption.Low;
         ProcessorAffinityMask = MaxAffinityMask;
         EnableHardwareAISR = true;
         CancelHardwareAISR = true;
         AISREngineDirectML = true;
     }

     public static bool CanChangeSettings { get; set; }

     /// <summary>
     /// Writes CPUPriority, ProcessorAffinityMask and EnableHardwareAISR as attributes.
     /// </summary>
     public XElement XmlSerialize(string name)
     {
         return new XElement(name,
             new XAttribute("CPUPriority",CPUPriority), 
             new XAttribute("ProcessorAffinityMask", ProcessorAffinityMask), 
             new XAttribute("EnableHardwareAISR", EnableHardwareAISR));
     }
     public void XmlDeserialize(XElement xmlElement)
     {
         if (xmlElement != null)
         {
             CPUPriority = xmlElement.GetEnumAttribute("CPUPriority", CPUPriority);
             ProcessorAffinityMask = xmlElement.GetLongAttribute("ProcessorAffinityMask", ProcessorAffinityMask);
             EnableHardwareAISR = xmlElement.GetBoolAttribute("EnableHardwareAISR", EnableHardwareAISR);
         }
     }

     /// <summary>
     /// Returns false when Locator.Options is null or when any step throws, because the empty catch
     /// swallows every exception; otherwise it returns true.
     /// </summary>
     public static bool ApplyCPUPerformanceValues()
     {
         // Set priority and processor affinity
         try
         {
             if (Locator.Options != null)
             {
                 // A mask of zero or less leaves the affinity untouched. Any other mask is clipped
                 // to the processors that exist, e.g. a stored 255 on a 4-processor machine
                 // becomes 255 & 15 = 15, and is then set on the process and on each of its
                 // threads.
                 if (Locator.Options.PerformanceOptions.ProcessorAffinityMask > 0)
                 {
                     IntPtr mask = (IntPtr)(Locator.Options.PerformanceOptions.ProcessorAffinityMask & MaxAffinityMask);
                     Process.GetCurrentProcess().ProcessorAffinity = mask;
                     for (int i = 0; i < Process.GetCurrentProcess().Threads.Count; i++) //set "current Thread's" Affinity
                     {
                         Process.GetCurrentProcess().Threads[i].ProcessorAffinity = mask;
                     }
                 }
                 // Low maps to the Idle priority class, not to BelowNormal; an option value not
                 // listed here leaves the priority unchanged.
                 switch (Locator.Options.PerformanceOptions.CPUPriority)
                 {
                     case CPUPriorityOption.AboveNormal:
                         Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.AboveNormal;
                         break;
                     case CPUPriorityOption.Normal:
                         Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
                         break;
                     case CPUPriorityOption.BelowNormal:
                         Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.BelowNormal;
                         break;
                     case CPUPriorityOption.High:
                         Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.High;
                         break;
                     case CPUPriorityOption.Low:
                         Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Idle;
                         break;
                 }
                 return true;
             }
         }
         catch { }
         return false;
     }
 }
}
