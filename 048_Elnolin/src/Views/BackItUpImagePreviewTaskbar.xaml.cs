/*
 * Taskbar control exported for the image preview mode, with a separate instance for each import.
 * The one-time type setup records a trace mark and prepares designer support before any instance
 * exists. Each construction then records its own mark and builds the markup.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;
using Ellemex.Library.Diagnostics;
using Elnolin.Helper;

namespace Elnolin.Views
{
    /// <summary>
    /// The taskbar view UI for the image preview.
    /// </summary>
    [ExportTaskbar("MainViewMode.BackItUpImagePreview")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpImagePreviewTaskbar : UserControl
    {
        static BackItUpImagePreviewTaskbar()
        {
            Trace.SetMark(typeof(BackItUpImagePreviewTaskbar).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public BackItUpImagePreviewTaskbar()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");

            InitializeComponent();
        }
    }
}
