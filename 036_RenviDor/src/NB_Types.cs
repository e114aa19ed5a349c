// Enums of the engine's type library that the interfaces take. Their numeric values are not in
// the repo: each enum holds only the members that callers name, numbered in order; any other
// value the engine uses still passes through the enum unchanged.
namespace RenviDor
{
    public enum NB_ERROR_CODE {
    }

    public enum NB_DRIVEBACKUPITEM_PROPERTY_TYPE {
    }

    public enum NB_FILEBACKUPITEM_PROPERTY_TYPE {
    }

    public enum NB_FILEBACKUPITEM_COLLECTION_TYPE {
    }

    public enum NB_HISTORY_LIST_PROPERTY_TYPE {
    }

    public enum NB_JOBDATA_PROPERTY_TYPE {
        
        NB_JOBDATA_PROPERTY_PASSWORD = 0,
        
        NB_JOBDATA_PROPERTY_IS_PASSWORD_VALID = 1,
    }

    public enum NB_JOBDATA_COLLECTION_TYPE {
    }

    public enum NB_NBKEYVALUEITEM_PROPERTY_TYPE {
    }

    public enum NB_PATH_ITEM_PROPERTY {
    }

    public enum NB_PATHLIST_ITEM_PROPERTY {
    }

    public enum NB_PATHLIST_ITEM_COLLECTION {
    }

    public enum NB_PREFERENCES_PROPERTY_TYPE {
    }

    public enum NB_PREFERENCES_COLLECTION_TYPE {
    }

    public enum NB_PROFILE_PROPERTY_TYPE {
    }

    public enum NB_PROFILE_COLLECTION_TYPE {
    }

    public enum NB_REMOTE_HOST_COLLECTION_TYPE {
    }

    public enum NB_REMOTE_HOST_OPERATION_TYPE {
    }
}
