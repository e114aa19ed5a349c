namespace Ellemex.Framework.MediaLibrary.FolderManagement.States
{
    /// <summary>
    /// Interface for a source of states: that is a thing (class or interface) that holds a state and
    /// can change it.
    /// </summary>
    internal interface IStateSource
    {
        /// <summary>
        /// This state is in charge of behavior if a new state tries to get associated (i.e. when a folder is created while an indexing test is started)
        /// Note that this is not the complete context (i.e. there is only a single current state at any given time, but
        /// running states (like a detector run) can belong to it).
        /// </summary>
        IState CurrentState { get; set; }

        /// <summary>
        /// Saves the currently set child folder state to the media library.
        /// </summary>
        /// <param name="mediaLibrary"></param>
        void Save(MediaLibrary mediaLibrary);

        /// <summary>
        /// Removes the currently set child folder state from media library.
        /// </summary>
        /// <param name="mediaLibrary"></param>
        /// <returns></returns>
        bool Remove(MediaLibrary mediaLibrary);
    }
}
