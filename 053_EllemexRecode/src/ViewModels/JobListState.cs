/*
 * States of a job list. Uninitialized is 0, so a fresh field of this type starts there;
 * ImportingNewJob and LoadingExistingJob sit between it and Initialized.
 */
using System.Windows;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.CommonContracts.MediaSource;
using Ellemex.Recode.CommonContracts.Services;
using Ellemex.Recode.CommonContracts.Services.Options;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.MediaInfo;
using Ellemex.Recode.ResourceManager;
using Ellemex.Recode.Helper.SubOptions;
using Ellemex.Binky.Core;
using Ellemex.Binky.Core.MediaSource;
using Ellemex.Recode.Controls;

namespace Ellemex.Recode.ViewModels
{
    public enum JobListState
    {
        Uninitialized,
        ImportingNewJob,
        LoadingExistingJob,
        Initialized,
    }
}
