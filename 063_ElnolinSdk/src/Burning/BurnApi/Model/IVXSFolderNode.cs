namespace Elnolin.Sdk.Burning.BurnApi.Model
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// A folder of a data compilation and the files and folders in it.
    /// </summary>
    public interface IVXSFolderNode : IVXSNode
    {
        ObservableCollection<IVXSNode> SubNodes { get; }
    }
}
