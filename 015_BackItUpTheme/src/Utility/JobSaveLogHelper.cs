/*
 * An empty class with nothing but a parameterless constructor.
 */
namespace BackItUp.Theme.Utility
{
    public class JobSaveLogHelper
    {
        public JobSaveLogHelper()
        {
        }       
    }
}
