namespace Utilities.Generation
{
    /// <summary>
    /// The names of the desktop edition's parts.
    /// </summary>
    public class DesktopGenerationStrategy
    {
        /// <summary>The Windows service name of the program's service (NBService).</summary>
        public string NBServiceName
        {
            get { return "NBService"; }
        }

        /// <summary>Whether this is a volume-licence edition; the desktop edition is not.</summary>
        public virtual bool IsVLVersion
        {
            get { return false; }
        }
    }
}
