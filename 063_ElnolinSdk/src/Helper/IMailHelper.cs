using Ellemex.MediaLibrary;

using System.Collections.Generic;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Sends shared media items or backed-up file paths to SendIt by mail.
    /// </summary>
    public interface IMailHelper
    {
        /// <summary>
        /// Send mails to SendIt for shared Photo&amp;Video, Music, Slideshows files at backend. These files must be UIMediaItem
        /// </summary>
        void SendMail(IEnumerable<IUIMediaItem> mediaItems);

        /// <summary>
        /// Send mails to SendIt for backed up share files
        /// </summary>
        void SendMail(IEnumerable<string> filePaths);
    }
}
