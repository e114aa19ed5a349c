using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
namespace Ellemex.Framework.SmmContracts.Com
{
    #region IEllemexConnectFileDescriptor

    [ComVisible(true)]
    [Guid("DA3C9CC3-404A-48FA-92AC-CA0CF8B21185")]
    [SmmNoDotNetMethod]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEllemexConnectFileDescriptor
    {
        #region SmmNoCom_Methods

        void SetProperty_Size(UInt64 value);
        void SetProperty_Path(String value);
        void SetProperty_DisplayName(String value);
        void SetProperty_SupportsUSB1(bool value);
        void SetProperty_SupportsUSB2(bool value);
        void SetProperty_SupportsUSB3(bool value);

        #endregion
    }

    #endregion

    #region IEllemexConnectApi

    [ComVisible(true)]
    [Guid("59E22E9D-F0E5-4240-B772-062299A74883")]
    [SmmEquivalentComInterface]
    public interface IEllemexConnectApi
    {
        #region SmmNoCom_Methods

        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
        #endif
        IEnumerable<IEllemexConnectFileDescriptor> GetAllEllemexConnectFileDescriptors(MediaObjectId fileId);
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "0")]
        #endif
        void AddEllemexConnectFileDescriptorToFile(MediaObjectId fileId, IEllemexConnectFileDescriptor descriptor);
        #if CODE_ANALYSIS
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "For Com Only")]
        #endif
        Boolean GetEllemexConnectFileDescriptorByUUID(out IEllemexConnectFileDescriptor descriptor, MediaObjectId fileId, Guid uuid);

        #endregion
    }

    #endregion

    #region IEllemexConnect

    [ComVisible(true)]
    [Guid("E7F84203-8C92-4660-B184-17A882F167B7")]
    [SmmNoDotNetMethod]
    public interface IEllemexConnect
    {
        #region SmmNoCom_Methods
        IEllemexConnectApi GetEllemexConnectApi();

        #endregion
    }

    #endregion
}
