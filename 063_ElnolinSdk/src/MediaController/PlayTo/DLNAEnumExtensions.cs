/*
 * Sorts controller action types by membership in two fixed arrays: eight update or check actions,
 * and eleven commands that change playback, volume or media. The arrays share no member, so no
 * action type is in both, and any type listed in neither gets false from both methods.
 */
using System;
using System.Linq;

namespace MediaController.PlayTo
{
    public static class DLNAEnumExtensions
    {
        private static readonly DLNAControllerActionType[] updateActionTypes = 
        {
            DLNAControllerActionType.UpdateCapabilities,
            DLNAControllerActionType.UpdatePlaybackSpeed,
            DLNAControllerActionType.UpdatePosition,
            DLNAControllerActionType.UpdateMediaDuration,
            DLNAControllerActionType.UpdatePlaybackState,
            DLNAControllerActionType.DeadManCheck,
            DLNAControllerActionType.UpdateVolume,
            DLNAControllerActionType.UpdateMute
        };
        /// <summary>
        /// Linear search over the eight entries; for example UpdateVolume gives true and SetVolume
        /// gives false.
        /// </summary>
        public static bool IsUpdateAction(this DLNAControllerActionType type)
        {
            return updateActionTypes.Contains(type);
        }

        private static readonly DLNAControllerActionType[] triggerFastPollingactionTypes = 
        {
            DLNAControllerActionType.Play,
            DLNAControllerActionType.Stop,
            DLNAControllerActionType.Pause,
            DLNAControllerActionType.Seek,
            DLNAControllerActionType.SetSpeed,
            DLNAControllerActionType.SetFileUri,
            DLNAControllerActionType.SetTimeline,
            DLNAControllerActionType.SetVirtualUri,
            DLNAControllerActionType.PlayPlaylistItem,
            DLNAControllerActionType.SetVolume,
            DLNAControllerActionType.SetMute
        };
        /// <summary>
        /// Linear search over the eleven entries; for example Seek gives true and UpdatePosition
        /// gives false.
        /// </summary>
        public static bool IsTriggerFastPollingAction(this DLNAControllerActionType type)
        {
            return triggerFastPollingactionTypes.Contains(type);
        }
    }
}
