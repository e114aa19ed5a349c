using System.Windows;

namespace Elnolin.Sdk.List
{
    /// <summary>
    /// An element that hosts the items of a group: Panel is the element that lays them out.
    /// </summary>
    public interface IGroupHost
    {
        FrameworkElement Panel { get; }
    }
}
