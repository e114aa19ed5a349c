namespace Ellemex.Recode.Dialogs
{
    /// <summary>
    /// One button of a CommonDlg: its kind, its caption and its margin ("left,top" or "l,t,r,b").
    /// </summary>
    public class CommonDialogButtonStructure
    {
        public CommonDialogButtonType Type { get; set; }
        public string Content { get; set; }
        public string Margin { get; set; }
    }
}
