using System.IO;
using System.IO.Pipes;
using System.Text;
using BackItUp.Infrastructure.NamedPipe;
using Xunit;

namespace BackItUp.Infrastructure.Tests
{
    public class PipeServerTests
    {
        [Fact]
        public void A_second_start_learns_the_running_copys_state_over_the_pipe()
        {
            PipeServer.Instance.Listen();
            try
            {
                using (var client = new NamedPipeClientStream(".", "BackItUp_{8A1CBA58-B7FC-4C20-9E6D-0F16C470E579}", PipeDirection.InOut))
                {
                    client.Connect(5000);
                    var request = Encoding.UTF8.GetBytes("{\"check\":\"AppState\"}");
                    client.Write(request, 0, request.Length);
                    client.Flush();

                    Assert.Equal("{\"hidden\":\"False\",\"hasRunningJob\":\"False\"}", new StreamReader(client).ReadLine());
                }
            }
            finally
            {
                PipeServer.Instance.Close();
            }
        }
    }
}
