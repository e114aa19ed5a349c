using System.Collections.Generic;
using Ellemex.Framework.UXLibrary.Controls;

namespace SelleVan
{
    /// <summary>
    /// Lists files that could not be used, with the reason for each.
    /// </summary>
    public partial class FailedMessagesDlg : ToolWindow
    {
        public FailedMessagesDlg()
        {
            InitializeComponent();
        }

        public string TitleName
        {
            get { return Title; }
            set { Title = value; }
        }

        public string SubTitle
        {
            get { return SubTitleText.Text; }
            set { SubTitleText.Text = value; }
        }

        public List<ErrorInfo> ListErrorInfo
        {
            get { return ErrorList.ItemsSource as List<ErrorInfo>; }
            set { ErrorList.ItemsSource = value; }
        }
    }
}
