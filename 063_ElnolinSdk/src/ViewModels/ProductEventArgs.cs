/*
 * Event data naming a product; the serial number is optional and can be set after construction,
 * unlike the name.
 */
namespace Elnolin.Sdk.ViewModels
{
    using System;

    public class ProductEventArgs : EventArgs
    {
        public ProductEventArgs(string productName)
        {
            this.ProductName = productName;
        }

        public string ProductName { get; private set; }

        public string SerialNumber { get; set; }
    }
}
