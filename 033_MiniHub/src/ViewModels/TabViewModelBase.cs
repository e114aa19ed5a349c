/*
 * Base for tab view models that keep a local copy of the core settings' offline-file flag and
 * recount their entries when it changes. The settings are taken from the composition container
 * when the field initializer runs. The constructor listens for that flag's change notifications
 * and wires the derived class's handler to external media library updates.
 */
using System;
using System.ComponentModel;
using Ellemex.Library;
using Ellemex.MediaLibrary;

namespace MiniHub.ViewModels
{
    public abstract class TabViewModelBase : NotifyPropertyChangedImplementation
    {
        private bool hideOfflineFiles;
        public abstract ICollectionView TabEntries { get; }

        /// <summary>
        /// Field initializers run before the constructor body, so this is set by the time the
        /// constructor reads the flag.
        /// </summary>
        private readonly Elnolin.Sdk.ViewModels.ICoreSettings coreSettings = Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<Elnolin.Sdk.ViewModels.ICoreSettings>();

        protected abstract void ExternalMediaLibraryUpdateReceived(
            object sender,
            EventArgs e);

        protected bool HideOfflineFiles => hideOfflineFiles;

        protected TabViewModelBase()
        {
            hideOfflineFiles = this.coreSettings.HideOfflineFiles;

            ((INotifyPropertyChanged)this.coreSettings).PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(Elnolin.Sdk.ViewModels.ICoreSettings.HideOfflineFiles))
                {
                    this.hideOfflineFiles = this.coreSettings.HideOfflineFiles;

                    // TabEntries is supplied by the derived class and may still be null, in which
                    // case no recount happens.
                    if (this.TabEntries != null)
                    {
                        foreach (MiniHub.Views.ViewModeInfo item in this.TabEntries)
                        {
                            // Only countable entries marked updatable are recounted; other view
                            // modes keep their counts.
                            if (item is MiniHub.Views.CountableViewModeInfo countingViewModeInfo 
                                && countingViewModeInfo.IsUpdatable)
                            {
                                countingViewModeInfo.RecalculateCount(HideOfflineFiles);
                            }
                        }
                    }
                }
            };

            // The abstract handler is bound here, before the derived constructor body runs.
            SmmNotificationHandler.Instance.ExternalMediaLibraryUpdate +=
                ExternalMediaLibraryUpdateReceived;

            ExternalPlaylistManager.Instance.PlaylistUpdateCompleted += (sender, e) => { };
        }
    }
}
