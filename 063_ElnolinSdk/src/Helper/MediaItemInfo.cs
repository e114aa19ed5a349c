/*
 * Holds one labelled media property row (a header, a string value and flags for how it is shown or
 * edited) and turns UI edits into changes of that value. Text edits enter through NewFileName,
 * which trims the input and may ask before clearing one of five photo text fields. It commits
 * Value only when NameChangedCommand exists and allows it, then runs that command with this
 * object. Date edits go through DateReleased, which keeps a lazily created DateTime box and feeds
 * its short date string back through NewFileName. Read-only helpers split Header and Value into
 * parts for display.
 */
namespace Elnolin.Sdk.Helper
{
    using Dialogs;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Library.Extensions;
    using Elnolin.Sdk.ViewModels;
    using Elnolin.Sdk.Resources;
    using Properties;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    public class MediaItemInfo : NotifyPropertyChanged
    {
        private string inputText;
        private bool canSelect;
        private string newFileName;
        private bool isEditingFileName;
        private StructToObjectBox<DateTime> changedDateTimeObject;

        public string Header { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Falls back to FallbackText when Value is null or empty, so an empty field still shows
        /// some text.
        /// </summary>
        public string DisplayText
        {
            get
            {
                if (string.IsNullOrEmpty(this.Value))
                    return this.FallbackText;

                return this.Value;
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
        public bool IsIPTCPlace { get; set; }

        /// <summary>
        /// The five IPTC names here match those in IsIPTCInfo and in the title switch of
        /// NewFileName, so a field added to one list is only limited, prompted and titled if it is
        /// added to all three. Any other key, or no key, gives int.MaxValue.
        /// </summary>
        public int MaxLength
        {
            get
            {
                int maxValue = int.MaxValue;
                if (this.PropertyKey != null)
                {
                    switch (this.PropertyKey.PropertyName)
                    {
                        case "IPTCCopyright":
                            maxValue = 128;
                            break;

                        case "IPTCCreator":
                            maxValue = 32;
                            break;

                        case "IPTCCity":
                            maxValue = 32;
                            break;

                        case "IPTCCountry":
                            maxValue = 64;
                            break;

                        case "IPTCCountryCode":
                            maxValue = 3;
                            break;
                    }
                }

                // The edit box limit replaces any per-key limit, so IPTCCountryCode gives 3
                // normally but 300 when IsShowEditBox is set.
                if (this.IsShowEditBox)
                    maxValue = 300;

                return maxValue;
            }
        }

        public int RemainLength { get; set; }

        public string InputText
        {
            get
            {
                return this.inputText;
            }

            set
            {
                if (this.inputText != value)
                {
                    inputText = value;
                }

                // RemainLength is recomputed on every set, even when the text is unchanged; for
                // example a limit of 32 and the input "Paris" give 27. Only RemainLength is
                // reported here, not InputText.
                this.RemainLength = this.MaxLength - this.inputText.Length;
                this.ReportPropertyChanged(nameof(this.RemainLength));
            }
        }
        public bool IsShowRating { get; set; }

        public bool IsShowTenStartsRating { get; set; }

        public bool IsChangeAlbumCover { get; set; }

        public bool IsShowCalendar { get; set; }

        public int HeaderCount { get; set; }

        public bool IsShowHeaderCount { get; set; }

        public bool IsShowEditBox { get; set; }

        public bool CanEdit { get; set; }

        public bool CanOpen { get; set; }

        public bool CanChange { get; set; }

        public bool CanSelect
        {
            get
            {
                return this.canSelect;
            }

            set
            {
                if (this.canSelect != value)
                {
                    this.canSelect = value;
                    // When selection turns on, the pending name is seeded from DisplayText, so an
                    // empty Value starts from FallbackText. Turning selection off leaves
                    // newFileName as it was, and no change is reported either way.
                    if (this.canSelect)
                    {
                        this.newFileName = this.DisplayText;
                    }
                }
            }
        }

        public long FileKey { get; set; }

        public IPropertyKey PropertyKey { get; set; }

        public string FallbackText { get; set; }

        public IConverter Converter { get; set; }

        public bool IsNumberOnly { get; set; }

        public bool IsFileName { get; set; }

        public System.Windows.FontStyle FontStyle { get; set; }

        public string NewFileName
        {
            get
            {
                return this.newFileName;
            }

            set
            {
                // Surrounding whitespace is dropped before any comparison, so " Rome " and "Rome"
                // count as the same value.
                string newValue = value?.Trim();
                // Only an empty result for one of the five photo text fields triggers the prompt.
                if (newValue.IsNullOrEmpty() && this.IsIPTCInfo)
                {
                    string message = Strings.IDS_REMOVE_IPTC_MESSAGE + "\r\n" + Strings.IDS_WANT_TO_CONTINUE;
                    string messageTitle = string.Empty;
                    // The field's display title chosen here is passed as the format argument to
                    // the combined message when the dialog is built.
                    switch (this.PropertyKey.PropertyName)
                    {
                        case "IPTCCopyright":
                            messageTitle = Strings.IDS_IPTC_COPYRIGHT;
                            break;

                        case "IPTCCreator":
                            messageTitle = Strings.IDS_IPTC_CREATOR;
                            break;

                        case "IPTCCity":
                            messageTitle = Strings.IDS_IPTC_CITY;
                            break;

                        case "IPTCCountry":
                            messageTitle = Strings.IDS_IPTC_COUNTRY;
                            break;

                        case "IPTCCountryCode":
                            messageTitle = Strings.IDS_IPTC_COUNTRY_CODE;
                            break;
                    }

                    bool neverShowAgain = false;
                    // Once the stored flag is true the prompt is skipped and the clearing goes
                    // ahead without asking.
                    if (!Settings.Default.ShowRemoveIPTCNeverShowAgain)
                    {
                        // The dialog defaults to No and reports its checkbox through the callback
                        // into neverShowAgain. That choice is saved only when the user answers Yes
                        // and it differs from the stored flag.
                        if (UXMessageBox.Show(
                                new NeverShowAgain(
                                    () => Settings.Default.ShowRemoveIPTCNeverShowAgain,
                                    isShow => neverShowAgain = isShow),
                                null,
                                string.Format(CultureInfo.CurrentCulture, message, messageTitle),
                                Strings.IDS_APP_TITLE,
                                MessageBoxButton.YesNo,
                                null,
                                MessageBoxResult.No) == MessageBoxResult.Yes)
                        {
                            if (Settings.Default.ShowRemoveIPTCNeverShowAgain != neverShowAgain)
                            {
                                Settings.Default.ShowRemoveIPTCNeverShowAgain = neverShowAgain;
                                Settings.Default.Save();
                            }
                        }
                        else
                        {
                            // Answering No leaves Value, newFileName and the command untouched, so
                            // the field keeps its old text.
                            return;
                        }
                    }
                }

                // newFileName is stored even when the command is missing or refuses; in that case
                // Value keeps its old text and nothing is reported.
                if (this.Value != newValue)
                {
                    this.newFileName = newValue;
                    if (this.NameChangedCommand != null
                        && this.NameChangedCommand.CanExecute(this))
                    {
                        // Value is set before Execute so the command, which receives this object,
                        // reads the new text.
                        this.Value = newValue;
                        this.NameChangedCommand.Execute(this);
                        this.ReportPropertyChanged(nameof(this.Value), nameof(this.NewFileName));
                    }
                }
            }
        }

        public bool IsEditingFileName
        {
            get
            {
                return this.isEditingFileName;
            }

            set
            {
                if (value != this.isEditingFileName)
                {
                    this.isEditingFileName = value;
                    this.ReportPropertyChanged(nameof(this.IsEditingFileName));
                }
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
        public bool IsIPTCInfo
        {
            get
            {
                if (this.PropertyKey == null)
                    return false;

                return this.PropertyKey.PropertyName == "IPTCCopyright"
                    || this.PropertyKey.PropertyName == "IPTCCreator"
                    || this.PropertyKey.PropertyName == "IPTCCity"
                    || this.PropertyKey.PropertyName == "IPTCCountry"
                    || this.PropertyKey.PropertyName == "IPTCCountryCode";
            }
        }

        public ICommand Command { get; set; }

        public ICommand NameChangedCommand { get; set; }

        public Action OpenFileAction { get; set; }

        public Func<bool> PreviewIsEditingFileName { get; set; }

        /// <summary>
        /// Gives "Header: Value", for example "City: Rome".
        /// </summary>
        public override string ToString()
        {
            return this.Header + ": " + this.Value;
        }

        /// <summary>
        /// Keeps the part before the first colon, so "Date: taken" gives "Date"; a null or empty
        /// Header is returned as is.
        /// </summary>
        public string HeaderEX
        {
            get
            {
                if (string.IsNullOrEmpty(this.Header))
                {
                    return this.Header;
                }

                return this.Header.Split(':').First();
            }
        }

        /// <summary>
        /// Value is read as semicolon-separated degrees, minutes and seconds: "48;51;24" gives
        /// Degree "48", Minutes "51" and Seconds "24". With a single part, Degree and Seconds
        /// return the same text.
        /// </summary>
        public string Degree
        {
            get
            {
                if (string.IsNullOrEmpty(this.Value))
                {
                    return this.Value;
                }

                return this.Value.Split(';').First();
            }
        }

        public string Minutes
        {
            get
            {
                if (string.IsNullOrEmpty(this.Value))
                {
                    return this.Value;
                }

                return this.Value.Split(';').Skip(1).First();
            }
        }

        public string Seconds
        {
            get
            {
                if (string.IsNullOrEmpty(this.Value))
                {
                    return this.Value;
                }

                return this.Value.Split(';').Last();
            }
        }

        /// <summary>
        /// An empty or unparsable Value yields the current time; parsing follows the current
        /// culture.
        /// </summary>
        public DateTime OriginalDate
        {
            get
            {
                if (this.Value.IsNullOrEmpty())
                {
                    return DateTime.Now;
                }

                DateTime result;
                if (DateTime.TryParse(this.Value, out result))
                {
                    return result;
                }
                else
                {
                    return DateTime.Now;
                }
            }
        }

        public StructToObjectBox<DateTime> ChangedDateTimeObject
        {
            get
            {
                // Created once from OriginalDate on first read; later changes to Value do not
                // refresh it, so the box keeps the date being edited.
                if (this.changedDateTimeObject == null)
                {
                    this.changedDateTimeObject = new StructToObjectBox<DateTime>
                    {
                        Value = this.OriginalDate
                    };
                }

                return this.changedDateTimeObject;
            }
        }

        public DateTime DateReleased
        {
            get
            {
                return this.ChangedDateTimeObject.Value;
            }

            set
            {
                // The equality check avoids resubmitting an unchanged date. A changed one goes
                // through NewFileName as a culture-formatted short date, so it takes the same
                // prompt and command path as typed text.
                if (this.ChangedDateTimeObject.Value != value)
                {
                    this.ChangedDateTimeObject.Value = value;
                    this.NewFileName = value.ToShortDateString();
                }
            }
        }
    }
}
