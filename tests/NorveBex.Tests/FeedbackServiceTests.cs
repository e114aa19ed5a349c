using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace NorveBex.Tests
{
    public class FeedbackServiceTests
    {
        // The help desk's host (helpdesk.example) never resolves, so the ticket cannot be sent: the send must fail,
        // as FeedbackViewModel keeps its window open and shows the error only when it does.
        [Fact]
        public async Task ATicketThatCannotReachTheHelpDeskFailsTheSend()
        {
            Type serviceType = typeof(NorveBex.Util.FileUtil).Assembly.GetType("NorveBex.Util.FeedbackService", true);
            object service = Activator.CreateInstance(serviceType, true);

            var send = (Task)serviceType.GetMethod("SendFeedbackAsync").Invoke(service,
                new object[] { "Name", "name@example.com", "Feedback text", new FileInfo[] { null, null } });

            await Assert.ThrowsAsync<WebException>(() => send);
        }
    }
}
