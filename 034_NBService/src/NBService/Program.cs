/*
 * Entry point that runs WindowsService under the Windows service control manager.
 */
using System.ServiceProcess;

namespace NBService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new WindowsService());
        }
    }
}
