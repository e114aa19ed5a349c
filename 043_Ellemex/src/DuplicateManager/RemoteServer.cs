/*
 * Declares a parameterless, void callback type for folder detection completion.
 */
namespace Ellemex.DuplicateManager
{
  public delegate void FolderDetectFinish();
}
