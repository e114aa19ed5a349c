/*
 * Reports progress for image scene tagging through IProgressInfo. Only TotalProgress holds state,
 * and it raises a change notification only when the value actually changes. Every other member
 * returns a fixed value, such as empty strings, false flags, a zero TimeSpan or a null tooltip, so
 * a bound view shows a plain determinate bar with no details.
 */
using Ellemex.Library; 
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Resources;
using System;
using System.Windows.Input;

namespace Elnolin.ViewModels
{
    public class ImageSceneTagProgress : ViewModelBase, IProgressInfo
    {
        #region IProgressInfo Members
        public string Description
        {
            get
            {
                return Strings.IDS_IMAGE_SCENE_TAG_PROGRESS;
            }
        }

        public string ProgressInfo
        {
            get
            {
                return string.Empty;
            }
        }

        private int totalProgress;
        public int TotalProgress
        {
            get
            {
                return this.totalProgress;
            }
            set
            {
                // The equality guard keeps repeated sets quiet. Setting 40 twice raises one
                // notification, not two.
                if( this.totalProgress != value ) {
                    this.totalProgress = value;
                    // The name string must match the property name exactly, or bindings to
                    // TotalProgress will not refresh.
                    this.ReportPropertyChanged( "TotalProgress" );
                }
            }
        }

        public string ProgressDetails
        {
            get
            {
                return string.Empty;
            }
        }

        public bool HasTotalRemainTime
        {
            get
            {
                return false;
            }
        }

        public TimeSpan TotalRemainTime
        {
            get
            {
                // This is TimeSpan.Zero. It is meaningful only alongside HasTotalRemainTime, which
                // is false here.
                return default( TimeSpan );
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Each get builds a new command whose CanExecute reports false, so the cancel
                // action is offered as unavailable.
                return new GenericCommand
                {
                    CanExecuteCallback = ( a ) => { return false; },
                    ExecuteCallback = ( a ) => { return; },
                };
            }
        }

        public ICommand GoBackCommand
        {
            get
            {
                // Like CancelCommand, this is rebuilt on every read and reports that it cannot
                // execute.
                return new GenericCommand
                {
                    CanExecuteCallback = ( a ) => { return false; },
                    ExecuteCallback = ( a ) => { return; },
                };
            }
        }

        public bool IsIndeterminate
        {
            get
            {
                return false;
            }
        }

        public string ProgressBubble
        {
            get
            {
                return string.Empty;
            }
        }

        public bool IsCancelButtonHidden
        {
            get
            {
                return false;
            }
        }

        public bool IsSuccessfullyDone
        {
            get
            {
                return false;
            }
        }

        public string ToolTip
        {
            // This returns null rather than the empty string the other text members return.
            get { return null; }
        }

        #endregion IProgressInfo Members
    }
}
