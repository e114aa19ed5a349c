/*
 * Base class for view models built on Prism's NotificationObject. It tracks whether the view is
 * loaded and holds navigation parameters with change notification. It offers a SetProperty helper
 * that raises change events only on real changes, and it moves work onto the WPF UI thread, either
 * synchronously or by queuing it. Loaded and Unloaded take the view's event signature and are
 * virtual, so derived view models can extend them.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using BackItUp.Infrastructure.Navigation;
using BackItUp.NLogger;
using Utilities.Common;

namespace BackItUp.Infrastructure
{
    public class ViewModelBase : NotificationObject
    {
        /// <summary>
        /// Set to true by Loaded and to false by Unloaded.
        /// </summary>
        protected bool isLoaded = false;
        protected NavigationParameters complexParamObject;
        public NavigationParameters ComplexParamObject
        {
            get { return complexParamObject; }
            protected set 
            { 
                complexParamObject = value;
                RaisePropertyChanged("ComplexParamObject");
            }
        }

        readonly object syncRoot = new object();
        public ViewModelBase()
        {
        }

        public virtual void Loaded(object sender, RoutedEventArgs e)
        {
            if (complexParamObject != null)
            {
                // The view-exit key is removed on every load, so a value set before this load is
                // not read again.
                complexParamObject.Remove(StringConstant.PARAM_KEY_CLOUD_VIEWEXIT);
            }

            isLoaded = true;
        }

        public virtual void Unloaded(object sender, RoutedEventArgs e)
        {
            isLoaded = false;
        }

        protected bool SetProperty<T>(ref T storage, T value, params string[] propertyNames)
        {
            // Object.Equals handles null on either side; an equal value leaves storage untouched
            // and raises nothing.
            if (Object.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            // Every listed name is raised; for example, SetProperty(ref _name, "A", "Name",
            // "Title") notifies both Name and Title.
            RaisePropertyChanged(propertyNames);
            return true;
        }

        /// <summary>
        /// Both overloads return true, so a command that uses them is always enabled.
        /// </summary>
        protected bool CanExcute(object parameter)
        {
            return true;
        }

        protected bool CanExcute()
        {
            return true;
        }

        protected void RunOnUIThread(Action action)
        {
            // With no action or no WPF application, nothing runs.
            if (action == null || Application.Current == null)
            {
                return;
            }
            try
            {
                Dispatcher dispatcher = Application.Current.Dispatcher;
                bool hasAccess = false;
                lock (syncRoot)
                {
                    hasAccess = dispatcher.CheckAccess();
                }
                // On the UI thread the action runs inline; otherwise Invoke blocks the caller
                // until the dispatcher has run it.
                if (hasAccess)
                {
                    action();
                }
                else
                {
                    dispatcher.Invoke(action, new object[] { });
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those thrown by the action through Invoke, are logged at
                // debug level and not rethrown.
                LogHelper.UILogger.Debug(String.Format("RunOnUIThread error:{0}", ex.Message));
            }
        }

        protected void RunOnUIThreadAsync(Action action)
        {
            if (action == null || Application.Current == null)
            {
                return;
            }

            try
            {
                Dispatcher dispatcher = Application.Current.Dispatcher;
                bool hasAccess = false;
                lock (syncRoot)
                {
                    hasAccess = dispatcher.CheckAccess();
                }
                // Off the UI thread the action is queued at Normal priority and this method
                // returns at once, so exceptions the action throws later are not caught here.
                if (hasAccess)
                {
                    action();
                }
                else
                {
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug(String.Format("RunOnUIThreadAsync error:{0}", ex.Message));
            }
        }
    }
}
