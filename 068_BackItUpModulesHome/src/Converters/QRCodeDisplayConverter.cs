/*
 * Turns a bound string into a QR code image by encoding the text into a new temporary file and
 * loading a bitmap from that file's path. An empty or null string yields whatever ResourceProvider
 * returns for an empty name instead. A missing parameter, a non-string value or any encoding
 * failure is traced and gives null. Converting back is not supported.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using BackItUp.Modules.Home.SmartPhone;
using Utilities.Common;

namespace BackItUp.Modules.Home.Converters
{
    public class QRCodeDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object resultObj = null;
            try
            {
                // The parameter is only checked here and is not used further; the exception thrown
                // is caught below, so the binding receives null.
                if (string.IsNullOrEmpty(parameter as string))
                {
                    throw new ArgumentNullException("Please input the correct parameter for QRCodeDisplayConverter");
                }
                // A non-string value makes this cast throw, which also ends in a traced null
                // result.
                string data = (string)value;
                if (!(string.IsNullOrEmpty(data)))
                {
                    // A new temporary file is taken on every conversion, and the encoder writes
                    // the image into it.
                    string result = Alphaleonis.Win32.Filesystem.Path.GetTempFileName();

                    QRCode.Encoder(data, result);

                    resultObj = new BitmapImage(new Uri(result));
                }
                else
                {
                    resultObj = ResourceProvider.LoadImageSource(String.Empty);
                }

                return resultObj;
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
