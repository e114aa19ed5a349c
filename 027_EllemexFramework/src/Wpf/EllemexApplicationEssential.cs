using System.Reflection;
using System.Windows;

namespace Ellemex.Framework.Wpf
{
    /// <summary>
    /// The essentials of a framework application: the current instance and its name.
    /// </summary>
    public class EllemexApplicationEssential : Application
    {
        public static new EllemexApplicationEssential Current
        {
            get { return Application.Current as EllemexApplicationEssential; }
        }

        /// <summary>
        /// The application's name: its entry assembly's name.
        /// </summary>
        public virtual string Name
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? GetType().Assembly;
                return assembly.GetName().Name;
            }
        }
    }
}
