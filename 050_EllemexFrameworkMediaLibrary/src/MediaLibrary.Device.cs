using System.Data.Entity;

namespace Ellemex.Framework.MediaLibrary
{
    public partial class MediaLibrary
    {
        /// <summary>
        /// Saves the file (added to the library first when it is new) with the other pending
        /// changes, and reports them. Null saves the pending changes only.
        /// </summary>
        public void Save(File file)
        {
            VerifyAccess();
            if (file != null && file.EntityState == EntityState.Detached)
            {
                entities.File.AddObject(file);
            }
            entities.Save(true);
        }
    }
}
