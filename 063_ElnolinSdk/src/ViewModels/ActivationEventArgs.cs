/*
 * Event data that hands a serial number to handlers; the constructor stores the reference, which
 * has no public setter.
 */
namespace Elnolin.Sdk.ViewModels
{
    using System;
    using Ellemex.License;

    public class ActivationEventArgs : EventArgs
    {
        public ActivationEventArgs(IAbstractSerialNumber serialNumber)
        {
            this.SerialNumber = serialNumber;
        }

        public IAbstractSerialNumber SerialNumber { get; private set; }
    }
}
