namespace RenviDor
{
    using System.Runtime.InteropServices;

    // Managed event views of the engine's source interfaces, one event per DispId, with the
    // delegates of RenviDor.EnumsAndEventHandlers.cs. This library holds no event provider (sink helper), so they carry
    // no ComEventInterface.

    [TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _INBJobEvents_Event {
        
        event _INBJobEvents_PreOpenBackupEventHandler PreOpenBackup;
        
        event _INBJobEvents_PostOpenBackupEventHandler PostOpenBackup;
    }

    [TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _IZenraRioEvents_Event {
        
        event _IZenraRioEvents_PreLoadDrivesInfoEventHandler PreLoadDrivesInfo;
        
        event _IZenraRioEvents_PostLoadDrivesInfoEventHandler PostLoadDrivesInfo;
        
        event _IZenraRioEvents_UpdateContentsEventHandler UpdateContents;
        
        event _IZenraRioEvents_ImportExportJobStatusEventHandler ImportExportJobStatus;
        
        event _IZenraRioEvents_UPnPDeviceFoundEventHandler UPnPDeviceFound;
    }

    [TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _INBRemoteHostEvents_Event {
        
        event _INBRemoteHostEvents_UpdateStatusEventHandler UpdateStatus;
        
        event _INBRemoteHostEvents_AddLogMsgEventHandler AddLogMsg;
        
        event _INBRemoteHostEvents_ShowDialogEventHandler ShowDialog;
    }
}
