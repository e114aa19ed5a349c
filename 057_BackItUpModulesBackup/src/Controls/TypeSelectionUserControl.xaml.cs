/*
 * Presents a drop-down of backup job types (Copy, Snapshot, Sync) and keeps the shown image, text
 * and upgrade flag in step with the chosen one. A selection can come from the drop-down's command
 * or from a TypeSelectedEvent published through the Prism event aggregator. Either way it goes
 * through the CurrentJobTaskType setter, which copies the entry's display values and republishes
 * the choice as BackupTypeSelectedEvent. OnClick opens the drop-down, and choosing an item closes
 * it.
 */
using BackItUp.Infrastructure.Limitation;
using BackItUp.Modules.Backup.Event;
using BackItUp.Modules.Backup.Model;
using static BackItUp.Modules.Backup.Model.JobTask;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Utilities.Common;

namespace BackItUp.Modules.Backup.Controls
{
    /// <summary>
    /// TypeSelectionUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TypeSelectionUserControl : INotifyPropertyChanged
    {
        private IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Not read or written anywhere in this class; the upgrade indicator is driven by
        /// NeedToPurchaseUpgrade instead.
        /// </summary>
        public bool IsLicenseLimited { get; set; }
        bool needToPurchaseUpgrade = false;
        /// <summary>
        /// Mirrors LicenseLimited of the current type, so it is true only while a type the licence
        /// does not allow (Snapshot, when LimitationController forbids it) is selected.
        /// </summary>
        public bool NeedToPurchaseUpgrade
        {
            get
            {
                return needToPurchaseUpgrade;
            }
            set
            {
                needToPurchaseUpgrade = value;
                OnPropertyChanged("NeedToPurchaseUpgrade");
            }
        }

        ImageSource image;
        public ImageSource Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        ImageSource imageOver;
        public ImageSource ImageOver
        {
            get
            {
                return imageOver;
            }
            set
            {
                imageOver = value;
                OnPropertyChanged("ImageOver");
            }
        }

        string text = string.Empty;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        bool isOpen;
        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            set
            {
                isOpen = value;
                OnPropertyChanged("IsOpen");
            }
        }

        BackupTypeInfo currentJobTaskType;
        public BackupTypeInfo CurrentJobTaskType
        {
            get
            {
                return currentJobTaskType;
            }
            // The value must be non-null, because its Image, ImageOver, Name and LicenseLimited
            // are read straight away. Every assignment, including the initial one in the
            // constructor, publishes BackupTypeSelectedEvent once the aggregator is resolved.
            set
            {
                currentJobTaskType = value;
                OnPropertyChanged("CurrentJobTaskType");

                Image = currentJobTaskType.Image;
                ImageOver = currentJobTaskType.ImageOver;
                Text = currentJobTaskType.Name;
                NeedToPurchaseUpgrade = currentJobTaskType.LicenseLimited;

                if (EventAggregator != null)
                {
                    var args = new BackupTypeSelectedEventArgs()
                    {
                        BackupTypeInfo = currentJobTaskType
                    };
                    if (null == args || null == EventAggregator)
                    {
                        return;
                    }
                    EventAggregator.GetEvent<BackupTypeSelectedEvent>().Publish(args);
                }
            }
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so the list is already filled
        /// when the constructor selects its first entry. Snapshot's LicenseLimited is evaluated
        /// once, when the control is created.
        /// </summary>
        IList<BackupTypeInfo> typeInfos = new List<BackupTypeInfo>()
        {
            new BackupTypeInfo(JobTaskType.Copy)
            {
                Name= ResourceProvider.LoadString("IDS_BACKUP_LOCAL_COPY"),
                Image =  ResourceProvider.LoadImageSource("IMG_BACKUP_COPY_NORMAL"),
                ImageOver =  ResourceProvider.LoadImageSource("IMG_BACKUP_COPY_SELECTED"),
                ImageHover = ResourceProvider.LoadImageSource("IMG_BACKUP_COPY_OVER"),
            },

            new BackupTypeInfo(JobTaskType.Snapshot)
            {
                Name= ResourceProvider.LoadString("IDS_BACKUP_LOCAL_SNAPSHOT"),
                Image =  ResourceProvider.LoadImageSource("IMG_BACKUP_SNAPSHOT_NORMAL"),
                ImageOver =  ResourceProvider.LoadImageSource("IMG_BACKUP_SNAPSHOT_SELECTED"),
                ImageHover =  ResourceProvider.LoadImageSource("IMG_BACKUP_SNAPSHOT_OVER"),
                LicenseLimited = !LimitationController.Instance.IsSnapshotAllowed,
            },
            new BackupTypeInfo(JobTaskType.Sync)
            {
                Name= ResourceProvider.LoadString("IDS_UPGRADE_SYNC"),
                Image =  ResourceProvider.LoadImageSource("IMG_BACKUP_SYNC_NORMAL"),
                ImageOver =  ResourceProvider.LoadImageSource("IMG_BACKUP_SYNC_SELECTED"),
                ImageHover =  ResourceProvider.LoadImageSource("IMG_BACKUP_SYNC_OVER"),
            }
        };

        public IList<BackupTypeInfo> TypeInfos
        {
            get
            {
                return typeInfos;
            }
            // Replacing the list does not change CurrentJobTaskType, so the current selection may
            // refer to an entry that is no longer in the list.
            set
            {
                typeInfos = value;
                OnPropertyChanged("TypeInfos");
            }
        }

        public ICommand ClickCommand { get; private set; }
        
        public ICommand JobTaskTypeSelectedCommand { get; private set; }

        /// <summary>
        /// EventAggregator is resolved before CurrentJobTaskType is first set, so the initial
        /// default (Copy, the first entry) is published to listeners. DataContext is assigned last,
        /// so bindings pick up the already populated values.
        /// </summary>
        public TypeSelectionUserControl()
        {
            InitializeComponent();
            EventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            if (EventAggregator != null)
            {
                // ThreadOption.UIThread makes OnTypeSelected run on the UI thread, where changing
                // bound properties is allowed, whatever thread published the event.
                EventAggregator.GetEvent<TypeSelectedEvent>().Subscribe(OnTypeSelected, ThreadOption.UIThread);
            }
            

            ClickCommand = new DelegateCommand(OnClick);
            JobTaskTypeSelectedCommand = new DelegateCommand<BackupTypeInfo>(OnJobTaskTypeSelectedCommand);

            CurrentJobTaskType = TypeInfos.FirstOrDefault();
            DataContext = this;


            
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the control, so the subscription stays
        /// active until then.
        /// </summary>
        ~TypeSelectionUserControl()
        {
            if (EventAggregator != null)
            {
                EventAggregator.GetEvent<TypeSelectedEvent>().Unsubscribe(OnTypeSelected);
            }
        }

        /// <summary>
        /// Selects the entry whose Type matches the event's JobTaskType. A type that is not in
        /// TypeInfos yields null, which the setter cannot accept.
        /// </summary>
        private void OnTypeSelected(TypeSelectedEventArgs obj)
        {
            if (null == obj)
            {
                return;
            }
            CurrentJobTaskType = TypeInfos.FirstOrDefault(item => item.Type == obj.JobTaskType);
        }

        /// <summary>
        /// Bound to the items in the drop-down: it applies the choice through the same setter as
        /// OnTypeSelected, then closes the popup.
        /// </summary>
        void OnJobTaskTypeSelectedCommand(BackupTypeInfo type)
        {
            CurrentJobTaskType = type;
            IsOpen = false;
        }

       
        void OnClick()
        {
            IsOpen = true;
        }

        #region INotifyPropertyChanged members.

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
