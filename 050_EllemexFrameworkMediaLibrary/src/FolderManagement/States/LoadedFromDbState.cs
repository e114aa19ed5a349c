namespace Ellemex.Framework.MediaLibrary.FolderManagement.States
{
    /// <summary>
    /// A folder that is stored in the database: saving updates it; a removal (or supersede by a
    /// parent folder) deletes its configuration at the next save.
    /// </summary>
    internal class LoadedFromDbState : IState
    {
        private readonly IStateSource source;
        private bool removePending;

        public LoadedFromDbState(IStateSource source)
        {
            this.source = source;
        }

        public void Save(MediaLibrary mediaLibrary)
        {
            if (removePending)
            {
                source.Remove(mediaLibrary);
            }
            else
            {
                source.Save(mediaLibrary);
            }
        }

        public bool Remove()
        {
            removePending = true;
            return true;
        }

        public bool Supersede()
        {
            return Remove();
        }
    }
}
