/*
 * A panel showing the title, kept size and kept file count taken from an ISummary of type Exact or
 * Similar. Its values are stored in dependency properties, and the control is its own DataContext,
 * so the XAML binds straight to them. The summary is read once, in the constructor, so later
 * changes to it are not shown.
 */
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Models;
using Ellemex.Duplicate.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// KeptSummaryBlock.xaml 的交互逻辑
    /// </summary>
    public partial class KeptSummaryBlock : UserControl
    {
        private ISummary summary;
        /// <summary>
        /// The properties are filled before InitializeComponent, so bindings created during
        /// InitializeComponent pick up values that are already set.
        /// </summary>
        public KeptSummaryBlock(ISummary summary)
        {
            this.summary = summary;
            this.Initialize();
            this.InitializeComponent();
            this.DataContext = this;
        }
        /// <summary>
        /// Without a summary, every text property keeps its empty-string default.
        /// </summary>
        public KeptSummaryBlock()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        private void Initialize()
        {
            // Any SummaryType other than Exact or Similar leaves Title at its empty default.
            switch (this.summary.SummaryType)
            {
                case SummaryTypeEnum.Exact:
                    this.Title = Strings.IDS_SUMMARY_VIEW_KEPT_IMAGES;
                    break;
                case SummaryTypeEnum.Similar:
                    this.Title = Strings.IDS_SUMMARY_VIEW_KEPT_SIMILAR_IMAGES;
                    break;
            }
            this.SizeText = BytesConvertHelper.ByteToString(this.summary.KeptFilesBytes);
            // The singular wording is used only for exactly one file. Zero or several files get
            // the plural, for example "3 " followed by IDS_FILES.
            this.FilesNumText = this.summary.KeptFilesNum == 1 ? this.summary.KeptFilesNum + " " + Strings.IDS_FILE : this.summary.KeptFilesNum + " " + Strings.IDS_FILES;
        }

        #region Properties
        /// <summary>
        /// Each value is registered as a dependency property, so the self-bound XAML updates
        /// whenever a value is set.
        /// </summary>
        public static readonly DependencyProperty FilesNumTextProperty = DependencyProperty.Register(
            "FilesNumText",
            typeof(string),
            typeof(KeptSummaryBlock),
            new PropertyMetadata(string.Empty));

        public string FilesNumText
        {
            get { return (string)GetValue(FilesNumTextProperty); }
            set { SetValue(FilesNumTextProperty, value); }
        }
        public static readonly DependencyProperty SizeTextProperty = DependencyProperty.Register(
            "SizeText",
            typeof(string),
            typeof(KeptSummaryBlock),
            new PropertyMetadata(string.Empty));

        public string SizeText
        {
            get { return (string)GetValue(SizeTextProperty); }
            set { SetValue(SizeTextProperty, value); }
        }

        public static readonly DependencyProperty SizeTooltipProperty = DependencyProperty.Register(
              "SizeTooltip",
              typeof(string),
              typeof(KeptSummaryBlock),
              new PropertyMetadata(string.Empty));

        public string SizeTooltip
        {
            get { return (string)GetValue(SizeTooltipProperty); }
            set { SetValue(SizeTooltipProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
           "Title",
           typeof(string),
           typeof(KeptSummaryBlock),
           new PropertyMetadata(string.Empty));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// CheckCommand and IsShowCheckButton are never set inside this class. They stay null and
        /// false until the hosting code assigns them.
        /// </summary>
        public static readonly DependencyProperty CheckCommandProperty = DependencyProperty.Register("CheckCommand", typeof(ICommand), typeof(KeptSummaryBlock), new PropertyMetadata(null));

        public ICommand CheckCommand
        {
            get { return (ICommand)GetValue(CheckCommandProperty); }
            set { SetValue(CheckCommandProperty, value); }
        }

        public static readonly DependencyProperty IsShowCheckButtonProperty = DependencyProperty.Register("IsShowCheckButton", typeof(bool), typeof(KeptSummaryBlock), new PropertyMetadata(false));

        public bool IsShowCheckButton
        {
            get { return (bool)GetValue(IsShowCheckButtonProperty); }
            set { SetValue(IsShowCheckButtonProperty, value); }
        }
        #endregion


    }
}
