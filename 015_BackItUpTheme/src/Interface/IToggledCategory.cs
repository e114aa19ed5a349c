namespace BackItUp.Theme.Interface
{
    /// <summary>
    /// An entry of a toggled category list (job kinds, online storages).
    /// </summary>
    public interface IToggledCategory
    {
    }
}
