/*
 * Presents the AI engine through native-shaped structs and entry points, and forwards each call to
 * EllemexAIEngine. The Create calls flatten a request struct into a dictionary tagged with a
 * "group" value and return the engine's handle, which every later call takes. TaskIdStrings is the
 * only state kept here: it owns the unmanaged id string of each handle between
 * EllemexAI_ExecuteTask and EllemexAI_DestroyTask. Every engine reply passes through ToError, and
 * the two query calls fill their unmanaged result arrays only when that Error is NoError.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using EllemexAINative;

namespace CymeLix.NET.NativeLayer
{
    /// <summary>
    /// The native AI layer: the structs shared with the AI library and its task calls. Create
    /// returns a task handle, Execute posts the task, QueryTaskStatus polls it; arrays handed back
    /// are unmanaged and released through CommonNativeWrapper.
    /// </summary>
    public static class AINativeWrapper
    {
        /// <summary>
        /// ToError casts the engine's integer error type straight to this enum, so member order is
        /// the wire value: 0 is NoError and 3 is Server. QueryTaskStatus compares against
        /// (int)Server.
        /// </summary>
        public enum ErrorType
        {
            NoError,
            HttpClient,
            Network,
            Server,
            Unknown,
        }

        public enum EllemexAPIInternalError
        {
            None,
        }

        public enum HttpProgressType
        {
            Upload,
            Download,
        }

        public enum ImageProducingType
        {
            Denoiser,
        }

        /// <summary>
        /// Members are single bits, so several can be combined in one uint, as
        /// EllemexAI_QueryTaskCost's types argument takes; Colorize | DeNoise is 20.
        /// </summary>
        [Flags]
        public enum PointType : uint
        {
            Matting = 1,
            ScratchFix = 2,
            Colorize = 4,
            FaceEnhance = 8,
            DeNoise = 16,
        }

        /// <summary>
        /// Sequential layout with Unicode strings lays these structs out like C structs with inline
        /// UTF-16 buffers. Field order and every SizeConst decide the byte layout the native side
        /// reads, so changing either changes the struct's size and offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RESPONSEHEADER
        {
            public int ApiDeprecated;
            public int ServerBusy;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct Error
        {
            public ErrorType Type;
            public Int32 HttpStatusCode;
            /// <summary>
            /// This is an inline buffer of 260 UTF-16 characters. ByValTStr keeps one slot for the
            /// terminator, so a longer description arrives cut to 259 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String Description;
            public EllemexAPIInternalError EllemexAPIInternalError;
            public RESPONSEHEADER ResponseHeader;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ERRORRESPONSERESULT
        {
            public Int32 Code;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String Message;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RESPONSERESULT
        {
            public Int32 Code;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String Message;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEFAULTREQUESTHEADERS
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String ClientId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
            public String Token;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct HTTPPROGRESSSTATUS
        {
            public Int64 CompletedBytes;
            public Int64 TotalBytes;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RESTORATIONREQUESTBODY
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
            public String Body_ImageUrl;
            /// <summary>
            /// Points to ActionSize consecutive pointers, each to a null-terminated UTF-16 string;
            /// EllemexAI_CreateRestorationTask reads it in exactly that shape.
            /// </summary>
            public IntPtr Body_Actions;
            public Int32 ActionSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public String Body_Version;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct REMOVEBACKGROUNDREQUESTBODY
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
            public String Body_ImageUrl;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public String Body_Action;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct GENERALIMAGEPRODUCINGREQUESTBODY
        {
            /// <summary>
            /// Handed to the engine by name through ToString, so Denoiser travels as the text
            /// "Denoiser", not as 0.
            /// </summary>
            public ImageProducingType Type;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
            public String Body_ImageUrl;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SUBTITLEREQUESTBODY
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
            public String Body_SpeechUrl;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public String Body_Format;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public String Body_Language;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public String Body_Translate;
            public Int32 Body_Pid;
            public Int32 Body_Rate;
            public Int32 Body_Duration;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SUBTITLEINFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 500)]
            public string subtitle;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 500)]
            public string translate;
            /// <summary>
            /// I8 fixes both times as 64-bit fields, matching the Convert.ToInt64 calls that fill
            /// them.
            /// </summary>
            [MarshalAs(UnmanagedType.I8)]
            public Int64 begin_time;
            [MarshalAs(UnmanagedType.I8)]
            public Int64 end_time;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string sn;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string corpus_no;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct QUERYTASKSTATUSRESPONSE
        {
            /// <summary>
            /// EllemexAI_QueryTaskStatus fills this from the reply only for a Server error, with
            /// the HTTP status as Code and the description as Message. Otherwise it holds 0 and an
            /// empty string.
            /// </summary>
            public ERRORRESPONSERESULT EngineError;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public String Status;
            public Int32 Progress;
            public Int32 PendingCount;
            /// <summary>
            /// Unmanaged array of OutputUrlArraySize pointers to UTF-16 strings, each from
            /// AllocHGlobal, and IntPtr.Zero when there are no outputs. SubtitleInfoArray below
            /// follows the same zero-when-empty rule but holds the structs inline, back to back.
            /// </summary>
            public IntPtr OutputUrlArray;
            public Int32 OutputUrlArraySize;
            public IntPtr SubtitleInfoArray;
            public Int32 SubtitleInfoArraySize;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct COSTRESULT
        {
            public PointType PointType;
            public Int32 Cost;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct QUERYCOSTRESPONSE
        {
            public RESPONSERESULT CommonData;
            public IntPtr CostResultArray;
            public Int32 CostResultArraySize;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct GLOBALCONFIG
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String LogFolder;
            /// <summary>
            /// A bool field with default marshaling becomes a 4-byte Win32 BOOL in this layout, not
            /// one byte.
            /// </summary>
            public bool AutoDetectService;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CURRENTGLOBALCONFIG
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String AIBaseAddress;
        }

        /// <summary>
        /// Called while a transfer runs; a nonzero return stops it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int EllemexAPI_HttpProgressCallback(nint pUserData, HttpProgressType type, nint lpParam1, ref HTTPPROGRESSSTATUS lpParam2);

        /// <summary>
        /// Maps each task handle to the unmanaged id string it owns from Execute until Destroy;
        /// every read and write locks the dictionary itself.
        /// </summary>
        private static readonly Dictionary<IntPtr, IntPtr> TaskIdStrings = new Dictionary<IntPtr, IntPtr>();

        /// <summary>
        /// Copies the action strings out of unmanaged memory before building the request. Element i
        /// sits at byte i * IntPtr.Size, so with 8-byte pointers the third action is read at byte
        /// 16. An ActionSize of 0 gives an empty list, and Body_Actions is not read.
        /// </summary>
        public static IntPtr EllemexAI_CreateRestorationTask(ref DEFAULTREQUESTHEADERS headers, ref RESTORATIONREQUESTBODY body)
        {
            var actions = new List<string>();
            for (int i = 0; i < body.ActionSize; i++)
            {
                actions.Add(Marshal.PtrToStringUni(Marshal.ReadIntPtr(body.Body_Actions, i * IntPtr.Size)));
            }

            // The Create calls differ only in the "group" value and in which body fields they
            // copy, under which keys.
            return EllemexAIEngine.CreateTask(headers.ClientId, headers.Token, new Dictionary<string, object>
            {
                { "group", "Restoration" }, { "imageUrl", body.Body_ImageUrl }, { "actions", actions }, { "version", body.Body_Version },
            });
        }

        public static IntPtr EllemexAI_CreateRemoveBackgroundTask(ref DEFAULTREQUESTHEADERS headers, ref REMOVEBACKGROUNDREQUESTBODY body)
        {
            return EllemexAIEngine.CreateTask(headers.ClientId, headers.Token, new Dictionary<string, object>
            {
                { "group", "RemoveBackground" }, { "imageUrl", body.Body_ImageUrl }, { "action", body.Body_Action },
            });
        }

        public static IntPtr EllemexAI_CreateGeneralImageProducingTask(ref DEFAULTREQUESTHEADERS headers, ref GENERALIMAGEPRODUCINGREQUESTBODY body)
        {
            return EllemexAIEngine.CreateTask(headers.ClientId, headers.Token, new Dictionary<string, object>
            {
                { "group", "General" }, { "imageUrl", body.Body_ImageUrl }, { "type", body.Type.ToString() },
            });
        }

        public static IntPtr EllemexAI_CreateSubtitleTask(ref DEFAULTREQUESTHEADERS headers, ref SUBTITLEREQUESTBODY body)
        {
            return EllemexAIEngine.CreateTask(headers.ClientId, headers.Token, new Dictionary<string, object>
            {
                { "group", "Subtitle" }, { "speechUrl", body.Body_SpeechUrl }, { "format", body.Body_Format }, { "language", body.Body_Language },
                { "translate", body.Body_Translate }, { "pid", body.Body_Pid }, { "rate", body.Body_Rate }, { "duration", body.Body_Duration },
            });
        }

        /// <summary>
        /// Returns the task id as a UTF-16 string owned by the handle; it is freed with the task.
        /// </summary>
        public static IntPtr EllemexAI_ExecuteTask(IntPtr taskHandle, ref Error error)
        {
            // The error is recorded before the id is copied, so an id string is allocated and
            // stored even when the engine reports a failure. A null id gives IntPtr.Zero from
            // StringToHGlobalUni, and that zero is what gets stored and returned.
            error = ToError(EllemexAIEngine.ExecuteTask(taskHandle, out string taskId));
            IntPtr taskIdString = Marshal.StringToHGlobalUni(taskId);
            lock (TaskIdStrings)
            {
                // Running Execute again on the same handle frees the previous id string first, so
                // a pointer kept from that earlier call is no longer valid.
                if (TaskIdStrings.TryGetValue(taskHandle, out IntPtr old))
                {
                    Marshal.FreeHGlobal(old);
                }

                TaskIdStrings[taskHandle] = taskIdString;
            }

            // The caller must not free this pointer; it stays valid until the next Execute or
            // DestroyTask on the same handle.
            return taskIdString;
        }

        public static bool EllemexAI_QueryTaskStatus(IntPtr taskHandle, ref Error error, ref QUERYTASKSTATUSRESPONSE response)
        {
            EngineReply reply = EllemexAIEngine.QueryTaskStatus(taskHandle);
            error = ToError(reply);
            // EngineError is set before the success check. A failed query therefore still reports
            // the server's code and description when the error type is Server, and 0 with an empty
            // message otherwise.
            response.EngineError = new ERRORRESPONSERESULT { Code = reply.ErrorType == (int)ErrorType.Server ? reply.HttpStatusCode : 0, Message = reply.ErrorType == (int)ErrorType.Server ? reply.Description : string.Empty };
            if (error.Type != ErrorType.NoError)
            {
                return false;
            }

            // These fields come from reply.Data by key. Convert accepts whichever boxed numeric
            // type the value has, so an int or a long progress both end as Int32.
            response.Status = Convert.ToString(reply.Data["status"]);
            response.Progress = Convert.ToInt32(reply.Data["progress"]);
            response.PendingCount = Convert.ToInt32(reply.Data["pendingCount"]);

            var outputs = (System.Collections.ArrayList)reply.Data["outputs"];
            response.OutputUrlArraySize = outputs.Count;
            // One pointer slot per URL: with 3 outputs and 8-byte pointers the block is 24 bytes,
            // and each slot then points to its own AllocHGlobal UTF-16 copy of the URL.
            response.OutputUrlArray = outputs.Count == 0 ? IntPtr.Zero : Marshal.AllocHGlobal(IntPtr.Size * outputs.Count);
            for (int i = 0; i < outputs.Count; i++)
            {
                Marshal.WriteIntPtr(response.OutputUrlArray, i * IntPtr.Size, Marshal.StringToHGlobalUni((string)outputs[i]));
            }

            var subtitles = (System.Collections.ArrayList)reply.Data["subtitles"];
            response.SubtitleInfoArraySize = subtitles.Count;
            response.SubtitleInfoArray = subtitles.Count == 0 ? IntPtr.Zero : Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SUBTITLEINFO)) * subtitles.Count);
            for (int i = 0; i < subtitles.Count; i++)
            {
                var entry = (IDictionary<string, object>)subtitles[i];
                var info = new SUBTITLEINFO
                {
                    subtitle = Convert.ToString(entry["subtitle"]),
                    translate = Convert.ToString(entry["translate"]),
                    begin_time = Convert.ToInt64(entry["begin_time"]),
                    end_time = Convert.ToInt64(entry["end_time"]),
                    sn = Convert.ToString(entry["sn"]),
                    corpus_no = Convert.ToString(entry["corpus_no"]),
                };
                // fDeleteOld is false because the block is fresh from AllocHGlobal and holds no
                // earlier structure to release.
                Marshal.StructureToPtr(info, response.SubtitleInfoArray + i * Marshal.SizeOf(typeof(SUBTITLEINFO)), false);
            }

            return true;
        }

        public static bool EllemexAI_QueryTaskCost(ref DEFAULTREQUESTHEADERS headers, string version, uint types, ref Error error, ref QUERYCOSTRESPONSE response)
        {
            // types carries PointType bits as a uint, so Matting | FaceEnhance is sent as 9.
            EngineReply reply = EllemexAIEngine.QueryTaskCost(headers.ClientId, headers.Token, version, types);
            error = ToError(reply);
            // CommonData is set before the success check, so the HTTP status and description reach
            // the caller on failure as well.
            response.CommonData = new RESPONSERESULT { Code = reply.HttpStatusCode, Message = reply.Description };
            if (error.Type != ErrorType.NoError)
            {
                return false;
            }

            int size = Marshal.SizeOf(typeof(COSTRESULT));
            response.CostResultArraySize = reply.Items.Length;
            response.CostResultArray = reply.Items.Length == 0 ? IntPtr.Zero : Marshal.AllocHGlobal(size * reply.Items.Length);
            for (int i = 0; i < reply.Items.Length; i++)
            {
                var item = (IDictionary<string, object>)reply.Items[i];
                // The engine's pointType number is cast straight to the flags enum, so a value
                // with no named member passes through unchanged.
                var cost = new COSTRESULT { PointType = (PointType)Convert.ToUInt32(item["pointType"]), Cost = Convert.ToInt32(item["cost"]) };
                // COSTRESULT is two 4-byte fields, so size is 8 and item i starts at byte i * 8.
                Marshal.StructureToPtr(cost, response.CostResultArray + i * size, false);
            }

            return true;
        }

        public static bool EllemexAI_CancelTask(IntPtr taskHandle)
        {
            return EllemexAIEngine.CancelTask(taskHandle);
        }

        public static void EllemexAI_DestroyTask(IntPtr taskHandle)
        {
            // A zero handle returns at once without touching the map or the engine.
            if (taskHandle == IntPtr.Zero)
            {
                return;
            }

            lock (TaskIdStrings)
            {
                // The id string from Execute, if any, is freed and its entry dropped before the
                // engine destroys the task, so the map keeps no pointer to released memory.
                if (TaskIdStrings.TryGetValue(taskHandle, out IntPtr taskIdString))
                {
                    Marshal.FreeHGlobal(taskIdString);
                    TaskIdStrings.Remove(taskHandle);
                }
            }

            EllemexAIEngine.DestroyTask(taskHandle);
        }

        /// <summary>
        /// Copies the engine reply field by field into the marshaled Error, turning the two
        /// booleans into 1/0 header flags; EllemexAPIInternalError is left at None.
        /// </summary>
        private static Error ToError(EngineReply reply)
        {
            return new Error
            {
                Type = (ErrorType)reply.ErrorType,
                HttpStatusCode = reply.HttpStatusCode,
                Description = reply.Description,
                ResponseHeader = new RESPONSEHEADER { ApiDeprecated = reply.ApiDeprecated ? 1 : 0, ServerBusy = reply.ServerBusy ? 1 : 0 },
            };
        }
    }
}
