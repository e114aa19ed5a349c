// The namespaces below are imported by first-commit files of other parts (named beside each); each holds
// one internal marker so that the imports compile.

namespace Ellemex.MediaLibrary.DataObjects
{
    // Imported by 020 FacesCategory.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.MediaLibrary.Helper
{
    // Imported by 020 FacesBrowsingViewModel.EventHandlers.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.MediaLibrary.PhotoOperation
{
    // Imported by 020 FacesBrowsingViewModel.EventHandlers.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.MediaLibrary.TaskResource
{
    // Imported by 033 MainViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.MediaLibrary.Task.DataObjects.OrmCompare
{
    // Imported by 052 UpgradeFaceFIRTask.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.MediaLibrary.Task.EventArguments
{
    // Imported by 052 UpgradeFaceFIRTask.cs.
    internal static class NamespaceDoc
    {
    }
}
