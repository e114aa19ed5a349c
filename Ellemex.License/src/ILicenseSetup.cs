using System;

namespace Ellemex.License
{
    /// <summary>
    /// The serial store of the licence: adds, lists and removes serial numbers.
    /// </summary>
    public interface ILicenseSetup : IDisposable
    {
        Error StoreSerialNumber(string serialNumber, StoreSerialNumberInputFlags flags, InstallerCategory category = InstallerCategory.Default, EllemexApplicationId applicationId = EllemexApplicationId.EllemexApp_Any);

        int RemoveSerialNumber(IAbstractSerialNumber serialNumber);

        IAbstractSerialNumber GetAbstractSerialNumber(uint index);

        /// <summary>Result of a serial store. Success and the next four count as a usable serial.</summary>
        public enum Error
        {
            Success = 0,
            VarificationSerialNumberInvalid = 1,
            VarificationSerialNumberLimited = 2,
            StoreSerialStringNodifyTryToChange = 3,
            VarificationGlobalLicenseSystemFile = 4,
            SerialNumberStored = 5,
        }

        [Flags]
        public enum StoreSerialNumberInputFlags
        {
            SerialParsingFlag_ApplyAllChange = 0x1,
            SerialParsingFlag_OemInPlatForm = 0x2,
        }
    }
}
