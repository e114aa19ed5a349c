/*
 * Builds a CustomGroup from a name object and an int level.
 */
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    public interface ICustomGroupFactory
    {
        CustomGroup CreateCustomGroup(object name, int level);
    }
}
