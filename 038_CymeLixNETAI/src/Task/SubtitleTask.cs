/*
 * Creates a native subtitle task for one speech URL with format, language, translation, pid, rate
 * and duration settings. It overrides status polling to return subtitle entries instead of output
 * URLs: QueryTaskStatus copies the native array of SUBTITLEINFO structures into a
 * SubtitleTaskStatusResult and then frees that array.
 */
using CymeLix.NET.AI.Task.TaskStatus;
using CymeLix.NET.NativeLayer;
using CymeLix.NET.Utils;
using System;
using System.Runtime.InteropServices;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.AI.Task
{
    public class SubtitleTask : BaseTask
    {
        private string _remoteFileUrl;
        private string _format;
        private string _language;
        private string _translate;
        private int _pid;
        private int _rate;
        private int _duration;

        public SubtitleTask(string clientId, string token, string format, string language, string translate, int pid, int rate, int duration,
            string remoteFileUrl = "") : base(clientId, token)
        {
            _taskGroup = TaskGroup.Subtitle;
            _remoteFileUrl = remoteFileUrl;
            _format = format;
            _language = language;
            _translate = translate;
            _pid = pid;
            _rate = rate;
            _duration = duration;

            SUBTITLEREQUESTBODY requestBody = new SUBTITLEREQUESTBODY();
            requestBody.Body_SpeechUrl = _remoteFileUrl;
            requestBody.Body_Format = _format;
            requestBody.Body_Language = _language;
            requestBody.Body_Translate = _translate;
            requestBody.Body_Pid = _pid;
            requestBody.Body_Rate = _rate;
            // Uses the parameter, which holds the same value as _duration.
            requestBody.Body_Duration = duration;

            _taskHandle = EllemexAI_CreateSubtitleTask(ref _headers, ref requestBody);

            Utility.CheckIfPtrInvalid(_taskHandle, "SubtitleTask Handler.");
        }

        /// <summary>
        /// Unlike the base version, this one does not read OutputUrlArray, so OutputUrlList stays
        /// empty.
        /// </summary>
        public override ITaskStatusResult QueryTaskStatus()
        {
            QUERYTASKSTATUSRESPONSE queryResult = new QUERYTASKSTATUSRESPONSE();

            Error error = new Error();
            EllemexAI_QueryTaskStatus(_taskHandle, ref error, ref queryResult);

            SubtitleTaskStatusResult taskStatus = new SubtitleTaskStatusResult(
                    error,
                    queryResult.EngineError,
                    queryResult.Status,
                    queryResult.Progress,
                    queryResult.PendingCount);

            IntPtr entryPtr = queryResult.SubtitleInfoArray;
            // A null array means there are no subtitle entries, so nothing is read or freed.
            if (entryPtr != IntPtr.Zero)
            {
                for (int i = 0; i < queryResult.SubtitleInfoArraySize; i++)
                {
                    // Entries lie back to back, so each one is copied at entryPtr and the pointer
                    // then advances by the marshalled size of SUBTITLEINFO.
                    SUBTITLEINFO subInfo = (SUBTITLEINFO)Marshal.PtrToStructure(entryPtr, typeof(SUBTITLEINFO));
                    entryPtr += Marshal.SizeOf(typeof(SUBTITLEINFO));

                    taskStatus.SubtitleInfoList.Add(subInfo);
                }

                // Freed once all entries have been copied into managed structs; the helper is told
                // the element type by name.
                CommonNativeWrapper.EllemexAPI_Helper_FreeArray(queryResult.SubtitleInfoArray, nameof(SUBTITLEINFO));
            }

            return taskStatus;
        }
    }
}
