/*
 * Creates a T for a data context; out T lets IFactory<Button> serve as IFactory<Control>.
 */
namespace Elnolin.Sdk.Composition
{
    using System.Windows;

    public interface IFactory<out T>
        where T : FrameworkElement
    {
        T Create(object dataContext);
    }
}
