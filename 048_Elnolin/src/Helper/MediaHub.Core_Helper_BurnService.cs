namespace Elnolin.Helper
{
    #region Usings

    using NAE;

    using Elnolin.DataModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// A plain settable bag with no validation, so any combination of the standard and aspect flags
    /// may be set, including none.
    /// </summary>
    public class ResolutionMode
    {
        /// <summary>
        /// This is the WPF Size with double width and height; it is 0 by 0 until assigned.
        /// </summary>
        public Size Resolution
        {
            get; set;
        }

        public bool SupportsPAL
        {
            get; set;
        }

        public bool SupportsNTSC
        {
            get; set;
        }

        public bool Supports4By3
        {
            get; set;
        }

        public bool Supports16By9
        {
            get; set;
        }
    }

    /// <summary>
    /// The BurnErrorEventArgs is the event args for BurnError event.
    /// </summary>
    public class BurnErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The errorCode variable.
        /// </summary>
        private readonly NAE_ENGINE_ERROR errorCode;

        /// <summary>
        /// Gets the ErrorCode.
        /// </summary>
        public NAE_ENGINE_ERROR ErrorCode
        {
            get { return errorCode; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BurnErrorEventArgs"/> class.
        /// </summary>
        /// <param name="errorCode">
        /// The error code.
        /// </param>
        internal BurnErrorEventArgs(NAE_ENGINE_ERROR errorCode)
        {
            // The constructor is internal and the field readonly, so only this assembly creates
            // these args and the code cannot change afterwards.
            this.errorCode = errorCode;
        }
    }

    /// <summary>
    /// The BurnEventEventArgs is the event args for BurnEvent event.
    /// </summary>
    public class BurnEventEventArgs : EventArgs
    {
        /// <summary>
        /// The event code variable.
        /// </summary>
        private readonly _AEEventCode eventCode;

        /// <summary>
        /// The event data variable.
        /// </summary>
        private readonly _AEEventData eventData;

        /// <summary>
        /// The default is nothing or _AEEventReturnCode.AEEVENTRETURNCODE_FILEALREADYEXISTS
        /// </summary>
        private _AEEventReturnCode returnCode =
            (_AEEventReturnCode)(-1);

        /// <summary>
        /// Gets or sets the ReturnCode.
        /// </summary>
        public _AEEventReturnCode ReturnCode
        {
            // Until an event handler assigns a value, this returns the -1 cast from the field
            // initializer, so code that raised the event can tell whether any handler replied.
            get { return returnCode; }
            // This setter is the only way to change these args after construction, so handlers
            // reply by writing here on the instance that raised the event, which reads it back
            // afterwards.
            set { returnCode = value; }
        }

        /// <summary>
        /// Gets the EventData.
        /// </summary>
        public _AEEventData EventData
        {
            get { return eventData; }
        }

        /// <summary>
        /// Gets the EventCode.
        /// </summary>
        public _AEEventCode EventCode
        {
            get { return eventCode; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BurnEventEventArgs"/> class.
        /// </summary>
        /// <param name="eventCode">
        /// eventCode parameter.
        /// </param>
        /// <param name="eventData">
        /// eventData parameter.
        /// </param>
        internal BurnEventEventArgs(_AEEventCode eventCode, _AEEventData eventData)
        {
            // Code and data are fixed at construction; only ReturnCode stays writable.
            this.eventCode = eventCode;
            this.eventData = eventData;
        }
    }

    /// <summary>
    /// The CreateProjectFailedEventArgs is the Event Args for CreateProjectFailed event.
    /// </summary>
    public class CreateProjectFailedEventArgs : EventArgs
    {
        /// <summary>
        /// The failedFiles variable.
        /// </summary>
        private readonly IList<string> failedFiles;

        /// <summary>
        /// Gets the FailedFiles.
        /// </summary>
        public IList<string> FailedFiles
        {
            get { return failedFiles; }
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CreateProjectFailedEventArgs"/> class.
        /// </summary>
        /// <param name="failedFiles">
        /// Failed files.
        /// </param>
        internal CreateProjectFailedEventArgs(IList<string> failedFiles)
        {
            // The list is stored by reference, not copied, so later changes to it by the caller
            // show through FailedFiles.
            this.failedFiles = failedFiles;
        }
    }

    /// <summary>
    /// There is no constructor, so DataModel and PublishSettings stay null until the caller sets
    /// them before the publishing job starts.
    /// </summary>
    public class PublishThreadSetupArgs
    {
        /// <summary>
        /// The data model used by the middle layer to decide what to do and to be used as the source to fill
        /// the dynamic entries in the NAE. E.g. The disc marks.
        /// </summary>
        public PublishDataModel DataModel
        {
            get; set;
        }

        /// <summary>
        /// Publish settings that are not used from the Medialib data model but from here.
        /// E.g. The video standard decision.
        /// </summary>
        public PublishSettings PublishSettings
        {
            get; set;
        }

        /// <summary>
        /// The "ready for the engine" burn settings.
        /// </summary>
        public _AEBurnSettings BurnSettings
        {
            get; set;
        }

        /// <summary>
        /// Should the target settings be analyzed after burning.
        /// </summary>
        public bool IsAnalyzeTargetSettings
        {
            // Defaults to false, so target settings are analyzed only when this is explicitly set.
            get; set;
        }
    }
}
