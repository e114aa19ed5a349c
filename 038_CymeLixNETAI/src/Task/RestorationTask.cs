/*
 * Creates a native restoration task for one image URL, a list of action strings such as the
 * constants below, and a version that defaults to "2.0". The actions are marshalled into unmanaged
 * memory only for the duration of the native create call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static CymeLix.NET.NativeLayer.AINativeWrapper;
using CymeLix.NET.Utils;

namespace CymeLix.NET.AI.Task
{
    public class RestorationTask : BaseTask
    {
        public const string ACTION_REPAIR = "repair";
        public const string ACTION_COLORIZE = "colorize";
        public const string ACTION_FACEENHANCE = "fe";

        private string _remoteFileUrl;
        private IList<string> _actions;
        private string _version;

        public RestorationTask(string clientId, string token, string remoteFileUrl, IList<string> actions, string version = "2.0") : base(clientId, token)
        {
            _taskGroup = TaskGroup.Restoration;
            _remoteFileUrl = remoteFileUrl;
            _actions = actions;
            _version = version;

            RESTORATIONREQUESTBODY requestBody = new RESTORATIONREQUESTBODY();
            requestBody.Body_ImageUrl = remoteFileUrl;
            // ActionSize tells the native side how many pointers Body_Actions holds.
            requestBody.ActionSize = _actions.Count;
            requestBody.Body_Version = _version;

            IntPtr[] actionArray = new IntPtr[_actions.Count];
            for (int i = 0; i < _actions.Count; i++)
            {
                // Each action becomes its own unmanaged UTF-16 copy.
                actionArray[i] = Marshal.StringToHGlobalUni(_actions[i]);
            }
            // One pointer-sized slot per action, e.g. 24 bytes for three actions in a 64-bit
            // process.
            IntPtr sectionsArrayPtr = Marshal.AllocHGlobal(IntPtr.Size * _actions.Count);
            Marshal.Copy(actionArray, 0, sectionsArrayPtr, _actions.Count);

            requestBody.Body_Actions = sectionsArrayPtr;

            _taskHandle = EllemexAI_CreateRestorationTask(ref _headers, ref requestBody);

            // Freed right after creation, so the native create call must not keep these pointers.
            foreach (var action in actionArray)
            {
                Marshal.FreeHGlobal(action);
            }

            Marshal.FreeHGlobal(sectionsArrayPtr);

            Utility.CheckIfPtrInvalid(_taskHandle, "RestorationTask Handler");
        }
    }
}
