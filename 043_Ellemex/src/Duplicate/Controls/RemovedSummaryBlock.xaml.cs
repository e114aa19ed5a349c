/*
 * Shows a summary of removed files as a title, a file count and a size, all held in the control's
 * own dependency properties that its markup binds to through DataContext = this. The ISummary
 * constructor keeps the summary and derives the three texts from it once, so later changes in the
 * summary do not update them. The parameterless constructor leaves every text at its registered
 * default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Duplicate.Models;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Resources;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// RemovedSummaryBlock.xaml 的交互逻辑
    /// </summary>
    public partial class RemovedSummaryBlock : UserControl
    {

        /// <summary>
        /// Takes the summary to show, stores it and fills the text properties through Initialize.
        /// </summary>
        public RemovedSummaryBlock(ISummary summary)
        {
            InitializeComponent();
            DataContext = this;
            summaryview = summary;
            // Must come after the assignment above, because Initialize reads the kept summary.
            Initialize();
        }
        /// <summary>
        /// Binds the control to itself, so its own dependency properties serve as binding sources.
        /// The ISummary constructor sets this as well.
        /// </summary>
        public RemovedSummaryBlock()
        {
            InitializeComponent();
            DataContext = this;
        }

        void Initialize()
        {
            // Only Similar and Exact set a title. Any other SummaryType leaves Title at its
            // previous value, which is an empty string for a new control.
            switch (summaryview.SummaryType)
            {
                case SummaryTypeEnum.Similar:
                    Title = Strings.IDS_SUMMARY_VIEW_RMOVED_SIMILAR_IMAGES;
                    break;
                case SummaryTypeEnum.Exact:
                    Title = Strings.IDS_SUMMARY_VIEW_REMOVED_IMAGES;
                    break;
            }
            // The byte count is turned into display text by BytesConvertHelper; no formatting
            // happens here.
            SizeText = BytesConvertHelper.ByteToString(summaryview.RemovedFilesBytes);
            // The singular form is used only for exactly one: 1 gives "1 " plus IDS_FILE, while 0
            // or 3 give "0 " or "3 " plus IDS_FILES.
            FilesNumText = summaryview.RemovedFilesNum == 1 ? summaryview.RemovedFilesNum + " " + Strings.IDS_FILE :
                summaryview.RemovedFilesNum + " " + Strings.IDS_FILES;

        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string FilesNumText
        {
            get { return (string)GetValue(FilesNumTextProperty); }
            set { SetValue(FilesNumTextProperty, value); }
        }

        public string SizeText
        {
            get { return (string)GetValue(SizeTextProperty); }
            set { SetValue(SizeTextProperty, value); }
        }

        /// <summary>
        /// Nothing in this class sets SizeTooltip, so it stays empty unless it is set or bound from
        /// outside.
        /// </summary>
        public string SizeTooltip
        {
            get { return (string)GetValue(SizeTooltipProperty); }
            set { SetValue(SizeTooltipProperty, value); }
        }
        public bool IsCheckButtonShow
        {
            get { return (bool)GetValue(IsCheckButtonShowProperty); }
            set { SetValue(IsCheckButtonShowProperty, value); }
        }

        public ICommand CheckCommand
        {
            get { return (ICommand)GetValue(CheckCommandProperty); }
            set { SetValue(CheckCommandProperty, value); }
        }
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title",
              typeof(string),
              typeof(RemovedSummaryBlock),
              new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty FilesNumTextProperty =
            DependencyProperty.Register("FilesNumText",
              typeof(string),
              typeof(RemovedSummaryBlock),
              new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SizeTextProperty =
            DependencyProperty.Register("SizeText",
              typeof(string),
              typeof(RemovedSummaryBlock),
              new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SizeTooltipProperty =
            DependencyProperty.Register("SizeTooltip",
              typeof(string),
              typeof(RemovedSummaryBlock),
              new PropertyMetadata(string.Empty));

        /// <summary>
        /// Defaults to true, unlike the usual bool default of false, while CheckCommand below
        /// starts as null until a caller assigns it.
        /// </summary>
        public static readonly DependencyProperty IsCheckButtonShowProperty =
            DependencyProperty.Register("IsCheckButtonShow",
              typeof(bool),
              typeof(RemovedSummaryBlock),
              new PropertyMetadata(true));

        public static readonly DependencyProperty CheckCommandProperty =
            DependencyProperty.Register("CheckCommand",
              typeof(ICommand),
              typeof(RemovedSummaryBlock),
              new PropertyMetadata(null));

        /// <summary>
        /// Set only by the ISummary constructor. It stays null with the parameterless one, which is
        /// why that constructor never calls Initialize.
        /// </summary>
        private ISummary summaryview;
    }
}
