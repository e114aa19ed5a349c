namespace Ellemex.Duplicate.Models
{
    /// <summary>
    /// The view models' base under the name they use: ModelBase (PropertyChanged for a given name).
    /// </summary>
    public class ViewModelBase : ModelBase
    {
    }
}
