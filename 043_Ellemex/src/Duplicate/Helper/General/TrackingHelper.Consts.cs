/*
 * Second-level and screen tracking values for general pages, each led by None.
 */
namespace Ellemex.Duplicate.Helper.General
{
    public enum LevelTwo
    {
        None,
        AddFolders,
        ApplicationOption
    }
    public enum ContextScreen
    {
        None,
        FolderSelectionScreen,
        OptionScreen
    }
}
