namespace Ellemex.Framework.MediaLibrary
{
    public partial class File
    {
        /// <summary>
        /// The download tag text of a file the user downloaded into the library (read by the face
        /// scanner's FIR upgrade through UserDownloadTagInfo). This library stores no such text: no
        /// column of the model holds it, so it is null for every file.
        /// </summary>
        public string Meta
        {
            get { return null; }
        }
    }
}
