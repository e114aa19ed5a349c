using System;
using System.Text;

using System.Runtime.InteropServices;
using System.Windows;

namespace BraveRex
{
    /// <summary>
    /// Native entry points of BraveRexEngine.dll. The handle from AITag_Create is passed to every
    /// other call and must be released with AITag_Close.
    /// </summary>
    public class AITagEngineProxy
    {
        #region [Import DLL]                

        /// <summary>
        /// AI 태거 인스턴스를 생성한다.
        /// </summary>
        [DllImport("BraveRexEngine.dll")]
        internal static extern IntPtr AITag_Create();  


        
        /// <summary>
        /// Network 파일을 초기화한다. 
        /// </summary>
        /// <param name="handle">[in] AITag_Create() 함수가 반환한 핸들입니다.</param>
        /// <returns>성공하면 true, 실패하면 false를 리턴합니다.</returns>
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]        
        internal static extern bool AITag_Init(IntPtr handle, string xmlFilePath, string binFilePath, int nBatchSize, int nType);

        /// <summary>
        /// 이미지의 태그를 읽어온다.
        /// </summary>
        /// <param name="hAITag">[in] AITag_Create() 함수가 반환한 핸들입니다.</param>
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern int AITag_Detect(IntPtr hAITag, string imageFilePath, ref AITAG aiTag);

        /// <summary>
        /// 다수의 파일들에 대하여 AI 태깅을 수행한다. 
        /// </summary>
        /// <param name="hAITag">[in] AITag_Create() 함수가 반환한 핸들입니다.</param>
        /// <param name="pBatch"></param>
        /// <param name="nCount"></param>
        /// <returns></returns>
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern bool AITag_DetectEx(IntPtr hAITag, [In, Out] BATCHAITAG[] pBatch, int nCount);

        /// <summary>
        /// AI 태거에서 사용 가능한 장치 목록을 리턴한다.
        /// </summary>
        /// <param name="hAITag"></param>
        /// <param name="availableDevices"></param>
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern int AITag_GetAvailableDevices(IntPtr hAITag, StringBuilder availableDevices, int nAvailableDevice);

        /// <summary>
        /// 장치의 메트릭 정보를 읽어온다.
        /// </summary>
        /// <param name="hAITag"></param>
        /// <param name="lpszDeviceName"></param>
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern bool AITag_GetMetric(IntPtr hAITag, string lpszDeviceName, StringBuilder strMetric, int nMetric);

        /// <summary>
        ///  Get instant CPU usage.
        /// </summary>
        [DllImport("BraveRexEngine.dll")]
        internal static extern int AITag_GetCPUUsage(IntPtr hAITag);

        /// <summary>
        /// 인스턴스 핸들을 제거하여 AI태거를 종료한다.
        /// </summary>
        /// <param name="handle"></param>
        [DllImport("BraveRexEngine.dll")]
        internal static extern void AITag_Close(IntPtr handle);

        /// <summary>
        /// Single image processing.
        /// </summary>
        /// <param name="hAITag"></param>
        /// <param name="file"></param>
        /// <param name="aiTag"></param>
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern bool AITag_DetectTagEx(IntPtr hAITag, IntPtr file, ref AITAG aiTag);

        #endregion
    }
}
