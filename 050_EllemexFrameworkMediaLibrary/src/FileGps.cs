namespace Ellemex.Framework.MediaLibrary
{
    public partial class File
    {
        /// <summary>
        /// Sets the position the file was taken at (both null: the file has no position).
        /// </summary>
        public void SetGPSInformation(double? latitude, double? longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
