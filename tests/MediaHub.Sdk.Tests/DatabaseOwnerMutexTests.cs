using System.Threading;
using Elnolin.Sdk;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// Only one master process owns the shared database.
    /// </summary>
    public class DatabaseOwnerMutexTests
    {
        [Fact]
        public void SecondMaster_IsNotOwner()
        {
            // The first master holds the master mutex.
            using (var firstMaster = new Mutex(true, "MediaHomeScheduler"))
            {
                DatabaseOwnerMutex.CreateMasterInstance();
                try
                {
                    Assert.False(DatabaseOwnerMutex.Instance.IsOwner);
                }
                finally
                {
                    DatabaseOwnerMutex.DestroyInstance();
                    firstMaster.ReleaseMutex();
                }
            }
        }
    }
}
