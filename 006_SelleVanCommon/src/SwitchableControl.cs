/*
 * Hosts a single ContentControl child whose ContentTemplate is Template0, Template1 or Template2,
 * picked by a Condition of 0, 1 or 2, and whose Content follows the decorator's DataContext. Each
 * swap builds a new ContentControl, clears the bindings on the old one and records the template
 * index in _template, so asking again for the template already shown does nothing. Condition
 * changes go through a throttle shared by every instance: the first 150 changes of a burst are
 * applied at once, and later ones are queued and applied at most 200 per ContextIdle dispatcher
 * pass. Template changes bypass this throttle and are applied immediately.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace SelleVan.Common
{
    /// <summary>
    /// The SwitchableControl can be used to switch between multiple DataTemplates with the Condition.
    /// </summary>
    public class SwitchableControl : Decorator
    {
        /// <summary>
        /// The DataContext handler is attached only here, so content tracking depends on BeginInit
        /// being called, as it is during XAML loading.
        /// </summary>
        public override void BeginInit()
        {
            base.BeginInit();
            DataContextChanged += new DependencyPropertyChangedEventHandler(VirtualizingControl_DataContextChanged);
        }

        /// <summary>
        /// Each new DataContext is pushed into the current child's Content; the template itself
        /// stays as it is.
        /// </summary>
        private void VirtualizingControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Child != null)
                (Child as ContentControl).Content = e.NewValue;
        }

        /// <summary>
        /// When this is true and template 0 is shown, a Condition of 1 does not replace it, though
        /// a Condition of 2 still does. Only ApplyCondition checks this flag.
        /// </summary>
        public bool IsRetain0
        {
            get { return (bool)GetValue(IsRetain0Property); }
            set { SetValue(IsRetain0Property, value); }
        }
        public static readonly DependencyProperty IsRetain0Property =
            DependencyProperty.Register("IsRetain0", typeof(bool), typeof(SwitchableControl), new UIPropertyMetadata(false, null));


        public DataTemplate Template0
        {
            get { return (DataTemplate)GetValue(TemplateProperty0); }
            set { SetValue(TemplateProperty0, value); }
        }
        public static readonly DependencyProperty TemplateProperty0 =
            DependencyProperty.Register("Template0", typeof(DataTemplate), typeof(SwitchableControl), new UIPropertyMetadata(null, OnTemplateChanged));


        public DataTemplate Template1
        {
            get { return (DataTemplate)GetValue(TemplateProperty1); }
            set { SetValue(TemplateProperty1, value); }
        }
        public static readonly DependencyProperty TemplateProperty1 =
            DependencyProperty.Register("Template1", typeof(DataTemplate), typeof(SwitchableControl), new UIPropertyMetadata(null, OnTemplateChanged));


        public DataTemplate Template2
        {
            get { return (DataTemplate)GetValue(TemplateProperty2); }
            set { SetValue(TemplateProperty2, value); }
        }
        public static readonly DependencyProperty TemplateProperty2 =
            DependencyProperty.Register("Template2", typeof(DataTemplate), typeof(SwitchableControl), new UIPropertyMetadata(null, OnTemplateChanged));


        /// <summary>
        /// Setting any template to a DataTemplate re-applies the current Condition synchronously,
        /// without the queue, and unlike ApplyCondition it does not consult IsRetain0. Setting a
        /// template to null does nothing, and with the default Condition of -1 no branch matches.
        /// </summary>
        private static void OnTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SwitchableControl scontrol = d as SwitchableControl;
            if (scontrol != null && e.NewValue is DataTemplate)
            {
                if (scontrol.Condition == 0 && scontrol.Template0 != null)
                {
                    ContentControl cc = scontrol.Child as ContentControl;
                    // Returning when the same template is already hosted keeps the existing child
                    // and its state.
                    if (cc != null && scontrol._template == 0)
                        return;
                    // Bindings on the outgoing child are cleared before it is replaced.
                    if (cc != null)
                        BindingOperations.ClearAllBindings(cc);
                    cc = new ContentControl();
                    cc.ContentTemplate = scontrol.Template0;
                    cc.Content = scontrol.DataContext;
                    scontrol.Child = cc;
                    scontrol._template = 0;
                    return;
                }
                else if (scontrol.Condition == 1 && scontrol.Template1 != null)
                {
                    ContentControl cc = scontrol.Child as ContentControl;
                    if (cc != null && scontrol._template == 1)
                        return;
                    if (cc != null)
                        BindingOperations.ClearAllBindings(cc);
                    cc = new ContentControl();
                    cc.ContentTemplate = scontrol.Template1;
                    cc.Content = scontrol.DataContext;
                    scontrol.Child = cc;
                    scontrol._template = 1;
                    return;
                }
                else if (scontrol.Condition == 2 && scontrol.Template2 != null)
                {
                    ContentControl cc = scontrol.Child as ContentControl;
                    if (cc != null && scontrol._template == 2)
                        return;
                    if (cc != null)
                        BindingOperations.ClearAllBindings(cc);
                    cc = new ContentControl();
                    cc.ContentTemplate = scontrol.Template2;
                    cc.Content = scontrol.DataContext;
                    scontrol.Child = cc;
                    scontrol._template = 2;
                    return;
                }
            }
        }


        /// <summary>
        /// The default of -1 shows nothing. Values outside 0 to 2, or a value whose template is
        /// null, leave the current child in place.
        /// </summary>
        public int Condition
        {
            get { return (int)GetValue(ConditionProperty); }
            set { SetValue(ConditionProperty, value); }
        }
        public static readonly DependencyProperty ConditionProperty =
            DependencyProperty.Register("Condition", typeof(int), typeof(SwitchableControl), new UIPropertyMetadata(-1, new PropertyChangedCallback(OnConditionChanged)));

        // Number of templates swapped synchronously in the current burst. After
        // this many switches happen inside a single burst, any further switches are
        // coalesced into dispatcher-idle apply passes.
        private const int SyncApplyLimit = 150;

        // Up to this many templates are applied per idle pass; the remainder is
        // deferred to a following idle pass.
        private const int ApplyBatchSize = 200;

        // A single shared apply queue + scheduler for all SwitchableControls.
        private static readonly System.Collections.Generic.Queue<SwitchableControl> s_applyQueue
            = new System.Collections.Generic.Queue<SwitchableControl>();
        /// <summary>
        /// True while an ApplyPendingConditions call is queued on the dispatcher, so at most one
        /// drain pass is pending at a time.
        /// </summary>
        private static bool s_applyScheduled;
        /// <summary>
        /// True while a ResetBurst call is queued, so a burst schedules only one reset.
        /// </summary>
        private static bool s_burstResetScheduled;
        /// <summary>
        /// Counts the synchronous swaps made since the last reset or full drain.
        /// </summary>
        private static int s_burstSyncCount;

        /// <summary>
        /// Keeps a control in the queue at most once. Its Condition is read when it is dequeued, so
        /// several changes made while it is queued collapse into one apply using the latest value.
        /// </summary>
        private bool _applyPending;

        private static void OnConditionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SwitchableControl scontrol = d as SwitchableControl;
            if (scontrol == null)
                return;

            // Fast path: apply synchronously while nothing is queued and the
            // current burst is still below SyncApplyLimit.
            if (s_applyQueue.Count == 0 && s_burstSyncCount < SyncApplyLimit)
            {
                // Once anything is queued, the fast path stays closed even below the limit, so
                // later changes cannot be applied ahead of queued controls.
                s_burstSyncCount++;
                if (!s_burstResetScheduled)
                {
                    // The reset runs at ContextIdle, after higher-priority work such as input and
                    // rendering, so a burst covers every change made before the dispatcher goes
                    // idle.
                    s_burstResetScheduled = true;
                    scontrol.Dispatcher.BeginInvoke(
                        DispatcherPriority.ContextIdle,
                        new Action(ResetBurst));
                }
                scontrol.ApplyCondition();
                return;
            }

            // Slow path: queue the template swap for a later idle pass.
            if (scontrol.Condition >= 0 && !scontrol._applyPending)
            {
                // Negative conditions are not queued, because ApplyCondition would do nothing for
                // them.
                scontrol._applyPending = true;
                // With 400 controls changing in one burst, the first 150 swap at once and 250 are
                // queued; the first idle pass applies 200 and reschedules itself, and the second
                // applies the remaining 50.
                s_applyQueue.Enqueue(scontrol);
                if (!s_applyScheduled)
                {
                    s_applyScheduled = true;
                    scontrol.Dispatcher.BeginInvoke(
                        DispatcherPriority.ContextIdle,
                        new Action(ApplyPendingConditions));
                }
            }
        }

        private static void ResetBurst()
        {
            // Clearing the flag lets the next burst schedule its own reset.
            s_burstResetScheduled = false;
            s_burstSyncCount = 0;
        }

        /// <summary>
        /// Drains the apply queue, capped at <see cref="ApplyBatchSize"/> templates
        /// per idle pass. The remainder (if any) is rescheduled for a later idle
        /// pass.
        /// </summary>
        private static void ApplyPendingConditions()
        {
            try
            {
                int n = 0;
                // The batch cap keeps each idle pass short, so the dispatcher can process other
                // work between passes.
                while (s_applyQueue.Count > 0 && n < ApplyBatchSize)
                {
                    SwitchableControl ctl = s_applyQueue.Dequeue();
                    ctl._applyPending = false;
                    ctl.ApplyCondition();
                    n++;
                }
            }
            finally
            {
                // Doing this in finally means that even if an ApplyCondition call throws, a
                // further pass is scheduled or s_applyScheduled is cleared, so the flag is never
                // left set with no pass pending.
                if (s_applyQueue.Count > 0)
                {
                    // More queued than this pass handled; keep draining in a later
                    // idle pass.
                    Dispatcher.CurrentDispatcher.BeginInvoke(
                        DispatcherPriority.ContextIdle,
                        new Action(ApplyPendingConditions));
                }
                else
                {
                    // Clearing s_applyScheduled lets the next slow-path change schedule a new
                    // pass, and resetting the count reopens the fast path for up to 150 more
                    // synchronous swaps.
                    s_applyScheduled = false;
                    s_burstSyncCount = 0;
                }
            }
        }

        /// <summary>
        /// Performs the same swap as OnTemplateChanged, plus the IsRetain0 check on the switch to
        /// template 1.
        /// </summary>
        private void ApplyCondition()
        {
            SwitchableControl scontrol = this;
            if (scontrol.Condition == 0 && scontrol.Template0 != null)
            {
                ContentControl cc = scontrol.Child as ContentControl;
                if (cc != null && scontrol._template == 0)
                    return;
                if (cc != null)
                    BindingOperations.ClearAllBindings(cc);
                cc = new ContentControl();
                cc.ContentTemplate = scontrol.Template0;
                cc.Content = scontrol.DataContext;
                scontrol.Child = cc;
                scontrol._template = 0;
                return;
            }
            else if (scontrol.Condition == 1 && scontrol.Template1 != null)
            {
                ContentControl cc = scontrol.Child as ContentControl;
                if (cc != null && scontrol._template == 1)
                    return;
                // This check keeps template 0 on screen when IsRetain0 is set.
                if (cc != null && scontrol.IsRetain0 && scontrol._template == 0)
                    return;
                if (cc != null)
                    BindingOperations.ClearAllBindings(cc);
                // A fresh ContentControl is built on every swap, so the previous child and its
                // visual state are discarded rather than reused.
                cc = new ContentControl();
                cc.ContentTemplate = scontrol.Template1;
                cc.Content = scontrol.DataContext;
                scontrol.Child = cc;
                scontrol._template = 1;
                return;
            }
            else if (scontrol.Condition == 2 && scontrol.Template2 != null)
            {
                ContentControl cc = scontrol.Child as ContentControl;
                if (cc != null && scontrol._template == 2)
                    return;
                if (cc != null)
                    BindingOperations.ClearAllBindings(cc);
                cc = new ContentControl();
                cc.ContentTemplate = scontrol.Template2;
                cc.Content = scontrol.DataContext;
                scontrol.Child = cc;
                scontrol._template = 2;
                return;
            }
        }
        /// <summary>
        /// Stays -1 until a template has been applied, then records the index the current child was
        /// built from; it is compared with Condition to skip redundant swaps.
        /// </summary>
        private int _template = -1;
    }
}
