namespace Ellemex.Framework.MediaLibrary.FolderManagement.States
{
    /// <summary>
    /// A folder that is not in the database yet: saving adds it; removing or superseding it
    /// needs nothing in the database.
    /// </summary>
    internal class AddToDbState : IState
    {
        private readonly IStateSource source;

        public AddToDbState(IStateSource source)
        {
            this.source = source;
        }

        public void Save(MediaLibrary mediaLibrary)
        {
            source.Save(mediaLibrary);
            source.CurrentState = new LoadedFromDbState(source);
        }

        public bool Remove()
        {
            return true;
        }

        public bool Supersede()
        {
            return true;
        }
    }
}
