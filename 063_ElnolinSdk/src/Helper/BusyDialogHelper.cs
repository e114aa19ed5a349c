/*
 * Shows a modal busy dialog only for operations that outlast a per-operation delay. LazyOpen
 * stores a deadline in lazyList and returns its index as a handle. One DispatcherTimer is kept
 * armed for the nearest deadline, and when a deadline passes, RefreshTimer nulls that slot, adds
 * it to showCount and opens the dialog. LazyClose clears its slot and closes the dialog once every
 * slot is null. The shared instance must be used on the application's dispatcher thread.
 */
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Elnolin.Sdk.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Helper klasse für die Darstellung des BusyDialogs.
    /// </summary>
    public class BusyDialogHelper
    {
        /// <summary>
        /// Number of open operations whose deadline has already passed, i.e. those currently
        /// keeping the dialog visible.
        /// </summary>
        private int showCount;
        /// <summary>
        /// One slot per open operation, indexed by the handle LazyOpen returns: a deadline while
        /// still waiting, null once expired or closed. Slots are only dropped when all are null, so
        /// indices stay stable until then.
        /// </summary>
        private List<DateTime?> lazyList = new List<DateTime?>();
        private DispatcherTimer lazyTimer;
        private BusyDialog busyDialog; 

        #region Singleton

        private static readonly BusyDialogHelper instance;

        static BusyDialogHelper()
        {
            instance = new BusyDialogHelper();
        }

        private BusyDialogHelper() { }

        /// <summary>
        /// Gibt die Instanz des BusyDialogHelpers als Singleton zurück.
        /// </summary>
        public static BusyDialogHelper Instance
        {
            get { return instance; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Zeigt den BusyDialog nach Ausführung von <paramref name="action"/> nur dann an wenn diese länger als 500ms benötigt. Die Ausführung findet im Hintergrund statt.
        /// </summary>
        /// <param name="action"></param>
        public void LazyInvoke(Action action)
        {
            LazyInvoke(action, 500);
        }

        /// <summary>
        /// Zeigt den BusyDialog nach Ausführung von <paramref name="action"/> nur dann an wenn diese länger als 500ms benötigt. Der Timer für Dialogvisualisierung wird auf die Angabe <paramref name="lazyTransitionSkip"/> gesetzt. Die Ausführung findet im Hintergrund statt.
        /// </summary>
        /// <param name="action"></param>
        public void LazyInvoke(Action action, int lazyTransitionSkip)
        {
            // LazyOpen runs on the calling thread, so LazyInvoke must itself be called on the
            // dispatcher thread.
            var atom = LazyOpen(lazyTransitionSkip);

            SimpleTaskThreadPool.QueueUserWorkItem(() =>
            {
                action();

                // LazyClose verifies dispatcher access, so it is marshalled back instead of being
                // called from the worker.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => this.LazyClose(atom)));
            });
        }

        /// <summary>
        /// Registriert eine Lazy-Operation.
        /// </summary>
        public int LazyOpen()
        {
            return this.LazyOpen(500);
        }

        /// <summary>
        /// Registriert eine Lazy-Operation.
        /// </summary>
        /// <param name="lazyTransitionSkip"></param>
        public int LazyOpen(int lazyTransitionSkip)
        {
            Application.Current.Dispatcher.VerifyAccess();

            this.lazyList.Add(DateTime.Now + TimeSpan.FromMilliseconds(lazyTransitionSkip));
            if (this.lazyTimer == null)
            {
                // First waiting operation: the timer fires after exactly this delay. Example:
                // LazyOpen(500) at t=0 arms a 500 ms timer; a LazyClose at 300 ms shows nothing, a
                // LazyClose at 800 ms leaves the dialog open from 500 ms to 800 ms.
                this.lazyTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(lazyTransitionSkip), DispatcherPriority.Normal, this.timeout_tick, Dispatcher.CurrentDispatcher);
                this.lazyTimer.Start();
            }
            else
            {
                // Another operation is already waiting, so the timer is rebuilt for whichever
                // deadline is now nearest.
                this.RefreshTimer();
            }

            return this.lazyList.Count() - 1;
        }

        /// <summary>
        /// Schliesst eine Lazy-Operation
        /// </summary>
        public void LazyClose(int atom)
        {
            Application.Current.Dispatcher.VerifyAccess();

            // A null slot means RefreshTimer already counted this operation in showCount, so that
            // count is taken back.
            if (!this.lazyList[atom].HasValue)
            {
                this.showCount--;
            }
            this.lazyList[atom] = null;

            if (this.lazyList.All(item => !item.HasValue))
            {
                this.showCount = 0;
                this.lazyList.Clear();

                if (this.lazyTimer != null)
                {
                    this.lazyTimer.Stop();
                    this.lazyTimer = null;
                }

                this.TryCloseBusyDialog();
            }
            else
            {
                this.RefreshTimer();
            }
        }

        private void timeout_tick(object sender, EventArgs e)
        {
            this.RefreshTimer();
        }

        private void RefreshTimer()
        {
            if (this.lazyTimer != null)
            {
                this.lazyTimer.Stop();
                this.lazyTimer = null;
            }

            // Any running timer is replaced by one for the nearest future deadline, while slots
            // already past their deadline are nulled and counted as newly shown.
            var nextTimeout = TimeSpan.MaxValue;

            var count = 0;

            for (int i = 0; i < this.lazyList.Count(); i++)
            {
                if (this.lazyList[i].HasValue)
                {
                    if (this.lazyList[i].Value > DateTime.Now)
                    {
                        if (this.lazyList[i].Value - DateTime.Now < nextTimeout)
                        {
                            nextTimeout = this.lazyList[i].Value - DateTime.Now;
                        }
                    }
                    else
                    {
                        this.lazyList[i] = null;
                        count++;
                    }
                }
            }

            // MaxValue means no slot is still waiting, so no timer is armed.
            if (nextTimeout < TimeSpan.MaxValue)
            {
                this.lazyTimer = new DispatcherTimer(nextTimeout, DispatcherPriority.Normal, this.timeout_tick, Dispatcher.CurrentDispatcher);
                this.lazyTimer.Start();
            }

            if (count > 0)
            {
                this.showCount += count;
                this.TryOpenBusyDialog();
            }
            else
            {
                // Nothing expired this round; the dialog closes only if no previously counted
                // operation is still open.
                if (this.showCount == 0)
                {
                    this.TryCloseBusyDialog();
                }
            }
        }

        private void TryOpenBusyDialog()
        {
            if (this.busyDialog == null)
            {
                this.busyDialog = new BusyDialog();
                this.busyDialog.Owner = Application.Current.FindActiveWindow();
                this.busyDialog.AllowsTransparency = true;
                this.busyDialog.Opacity = this.busyDialog.AllowsTransparency ? 0 : 1; // flackert sonst weil dann der schatten um das transparente fenster nicht funktioniert
                // ShowDialog does not return until the dialog is closed; the dispatcher keeps
                // processing meanwhile, so a queued LazyClose can still run and close it.
                this.busyDialog.ShowDialog();
            }
        }

        private void TryCloseBusyDialog()
        {
            if (this.busyDialog != null)
            {
                this.busyDialog.Close();
                this.busyDialog.Owner.Focus();
                this.busyDialog = null;
            }
        }

        #endregion
    }
}
