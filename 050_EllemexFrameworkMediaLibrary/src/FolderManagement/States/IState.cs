namespace Ellemex.Framework.MediaLibrary.FolderManagement.States
{
    /// <summary>
    /// Interface for objects that can be stored in and restored from the medialibrary's backup function.
    /// </summary>
    internal interface IState
    {
        /// <summary>
        /// Saves the complete state to the media library. Contains the information which sources hold the state and
        /// its own state.
        /// </summary>
        /// <param name="mediaLibrary"></param>
        void Save(MediaLibrary mediaLibrary);

        /// <summary>
        /// Clears out all attached storable objects. This sceanrio is used when a property gets erased e.g. 
        /// on database errors or for updates.
        /// </summary>
        /// <returns></returns>
        bool Remove();

        /// <summary>
        /// Clears out all attached storable objects. This sceanrio is used when a property gets obsolete
        /// due to a state change. Storage of storable objects that are old is often just a performance penalty:
        /// when changing the indexing state, the new state reports all indexed folders for coparison with
        /// the old state.
        /// </summary>
        /// <returns></returns>
        bool Supersede();
    }
}
