namespace Ellemex.Framework.SmmContracts.Entities
{
    /// <summary>
    /// The kinds of library entities whose cached copies can be read again from the database.
    /// </summary>
    public enum EntityTypes
    {
        Playlist,
    }
}
