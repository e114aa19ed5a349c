#pragma warning disable 1591

namespace Microsoft.Office.Interop.Outlook
{

    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;


    /// <summary>
    /// The GUID gives the interface its COM identity for type matching, and the DispId values give
    /// the dispatch IDs of its two members.
    /// </summary>
    [ComImport]
    [Guid("00063034-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface _MailItem
    {
        [DispId(61606)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Display([In, Optional, MarshalAs(UnmanagedType.Struct)] object Modal);
        /// <summary>
        /// Read and written as a BSTR string.
        /// </summary>
        [DispId(3588)]
        string To
        {
            [DispId(3588)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(3588)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }


    #region 枚举

    /// <summary>
    /// Matched to the Outlook enumeration by scope GUID and full type name, not by the assembly
    /// that declares it.
    /// </summary>
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
    public enum OlItemType
    {
        /// <summary>
        /// 电子邮件。
        /// </summary>
        olMailItem = 0,

        /// <summary>
        /// 约会。
        /// </summary>
        olAppointmentItem = 1,

        /// <summary>
        /// 联系人。
        /// </summary>
        olContactItem = 2,

        /// <summary>
        /// 任务。
        /// </summary>
        olTaskItem = 3,

        /// <summary>
        /// 日志。
        /// </summary>
        olJournalItem = 4,

        /// <summary>
        /// 备注。
        /// </summary>
        olNoteItem = 5,

        /// <summary>
        /// 已发布 (已弃用)。
        /// </summary>
        olPostItem = 6,

        /// <summary>
        /// 通讯列表。
        /// </summary>
        olDistributionListItem = 7,

        /// <summary>
        /// 短信。
        /// </summary>
        olMobileItemSMS = 11,
        /// <summary>
        /// 8 to 10 have no member here, so casting those numbers gives unnamed values.
        /// </summary>
        olMobileItemMMS = 12
    }
    #endregion

}

#pragma warning restore 1591
