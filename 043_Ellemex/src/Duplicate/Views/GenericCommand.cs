namespace Ellemex.Duplicate.Views
{
    /// <summary>
    /// The views' delegate command: the maker's Ellemex.Library.GenericCommand under the name the
    /// views use (ExecuteCallback, CanExecuteCallback).
    /// </summary>
    public class GenericCommand : Ellemex.Library.GenericCommand
    {
    }
}
