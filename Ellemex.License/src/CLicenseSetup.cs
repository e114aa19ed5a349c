using System;
using LicenseWrap;

namespace Ellemex.License
{
    /// <summary>
    /// ILicenseSetup over the licence engine. A serial is stored only when the engine verifies it.
    /// </summary>
    public class CLicenseSetup : ILicenseSetup
    {
        private readonly bool reloadLicenses;

        private LicenseSession session;

        public CLicenseSetup(bool reloadLicenses)
        {
            this.reloadLicenses = reloadLicenses;
            session = LicenseWrapApi.OpenSession((int)EllemexApplicationId.EllemexApp_Any, LicenseWrapApi.GetLicenseVersion(), 0);
        }

        public ILicenseSetup.Error StoreSerialNumber(string serialNumber, ILicenseSetup.StoreSerialNumberInputFlags flags, InstallerCategory category = InstallerCategory.Default, EllemexApplicationId applicationId = EllemexApplicationId.EllemexApp_Any)
        {
            if (string.IsNullOrEmpty(serialNumber))
            {
                return ILicenseSetup.Error.VarificationSerialNumberInvalid;
            }
            return (ILicenseSetup.Error)LicenseWrapApi.StoreSerial(serialNumber, (uint)flags);
        }

        /// <summary>Removes a stored serial; a negative result means it was not removed.</summary>
        public int RemoveSerialNumber(IAbstractSerialNumber serialNumber)
        {
            return serialNumber == null ? -1 : LicenseWrapApi.RemoveSerial(serialNumber.GetSerialString());
        }

        /// <summary>The stored serial at an index; null past the last one.</summary>
        public IAbstractSerialNumber GetAbstractSerialNumber(uint index)
        {
            return index < (uint)session.GetSerialCount() ? new AbstractSerialNumber(session, (int)index) : null;
        }

        public void Dispose()
        {
            if (session != null)
            {
                session.Close();
                session = null;
            }
        }
    }
}
