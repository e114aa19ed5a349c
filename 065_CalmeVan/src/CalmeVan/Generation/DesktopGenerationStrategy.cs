namespace CalmeVan.Generation
{
    /// <summary>
    /// The names of the desktop edition: the program's name (its folder under the temporary
    /// folder's "Ellemex") and the registry key under HKCU that the maker's programs share (a value
    /// that one of them writes there, such as the AI agreement, is seen by the others).
    /// </summary>
    public class DesktopGenerationStrategy
    {
        public string AppName
        {
            get { return "CalmeVan"; }
        }

        public string AppRootKeyInRegister
        {
            get { return @"Software\Ellemex\Shared"; }
        }
    }
}
