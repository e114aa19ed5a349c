/*
 * Gives default answers for an update context. It keeps a mode observer and settings, turns each
 * mode change into a PropertyChanged for IsEnabled, and is enabled only when the license allows
 * the feature and the mode is not Disabled. Subclasses must supply the listening action.
 */
using Ellemex.License;
using Elnolin.Sdk.Helper;
using System.Windows.Input;

namespace Elnolin.Features.Update
{
    using System;
    using System.ComponentModel;

    internal abstract class UpdateContextBase : IUpdateContext, INotifyPropertyChanged
    {
        private readonly IUpdateModeObserver updateModeObserver;
        private readonly IUpdateSettings updateSettings;

        protected internal UpdateContextBase(IUpdateModeObserver updateModeObserver, IUpdateSettings updateSettings)
        {
            if (updateModeObserver == null)
            {
                throw new ArgumentNullException("updateModeObserver");
            }

            if (updateSettings == null)
            {
                throw new ArgumentNullException("updateSettings");
            }

            this.updateModeObserver = updateModeObserver;
            // Subscribing in the constructor means bound UI re-reads IsEnabled from the first mode
            // change on.
            this.updateModeObserver.UpdateModeChanged += this.updateModeObserver_UpdateModeChanged;
            this.updateSettings = updateSettings;
        }

        private void updateModeObserver_UpdateModeChanged(object sender, UpdateModeChangedEventArgs e)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
        }

        /// <summary>
        /// Starting with an empty lambda lets PropertyChanged be raised without a null check, even
        /// when nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };

        public abstract Action<IUpdateListenerThread> StartListeningAction { get; }

        public virtual bool IsEnabled => LicenseHelper.IsFeatureAvailable(LicenseLimitationId.EllemexBackItUpdate) && this.updateModeObserver.Current != UpdateMode.Disabled;

        public virtual bool IsUpdateHelpMenuItemAllowed => true;
        public virtual bool IsUpdateOptionTabExtensionAllowed => true;

        public virtual bool IsTaskbarNotifyIconAllowed => true;

        public virtual ICommand CheckForUpdatesCommand => null;

        public virtual IUpdateSettings Settings => this.updateSettings;

        /// <summary>
        /// Builds a new delegate on each read, bound to whatever App.Current is at that moment.
        /// </summary>
        public virtual Action MakeMainWindowVisibleAction => new Action(App.Current.MakeMainWindowVisible);

        public virtual EllemexApplicationId AppId => App.AppId;
    }
}
