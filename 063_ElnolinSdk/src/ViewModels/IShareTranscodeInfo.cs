/*
 * Tracks a share transcode with change notification: progress, total count and current index, and
 * a success flag. It also raises a finished event and offers cancellation and deletion of an item
 * by name.
 */
using System;
using System.ComponentModel;

namespace Elnolin.Sdk.ViewModels
{
    public interface IShareTranscodeInfo: INotifyPropertyChanged
    {
        event System.EventHandler<EventArgs> TranscodeFinished;

        bool IsSucceeded { get; set; }

        int Progress { get; set; }

        int TotalCount { get; set; }

        int CurrentIndex { get; set; }

        void CancelTranscoder();

        void DeleteItem(string name);
    }
}
