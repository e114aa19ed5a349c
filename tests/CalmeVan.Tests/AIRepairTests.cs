using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CalmeVan.helper;
using CalmeVan.Properties;
using CymeLix.NET.AI.Executer;
using CymeLix.NET.AI.Task;
using CymeLix.NET.AI.Task.Generator;
using CymeLix.NET.NativeLayer;
using CymeLixAICloud;
using Xunit;

namespace CalmeVan.Tests
{
    /// <summary>
    /// The AI repair of a photo, as CalmeVan's AI dialog runs it (RunningAIExecuterState): the
    /// restoration generator for the checked repair actions, the upload address from AITaskManager
    /// with the task kind appended, the results kept in the program's data folder; against the
    /// cloud stand-in on loopback.
    /// </summary>
    public class AIRepairTests
    {
        [Fact]
        public async System.Threading.Tasks.Task RepairTaskUploadsThePhotoAndDownloadsTheRepairedOne()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string photo = Path.Combine(Path.GetTempPath(), "calmevan-ai-" + Guid.NewGuid().ToString("N") + ".jpg");
            var bytes = new byte[64 * 1024];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(photo, bytes);

            using (var server = new AICloudServer(port))
            {
                Environment.SetEnvironmentVariable("CYMELIX_AI_BASE_ADDRESS", server.BaseAddress);
                GlobalInitializer.Initialize(Settings.Default.UseAITestServer);

                var generator = new RestorationTaskGenerator(AITaskManager.Instance.ClientId, "user-token", new List<string> { RestorationTask.ACTION_REPAIR }, string.Empty);
                var executer = new SingleImageTaskExecuter(generator, photo, AITaskManager.Instance.UploadApiAddress + "&k=imgfix", CommonSettings.EllemexLocalAppDataFolder);

                var result = (ImageExecutionResult)await executer.RunAsync();

                Assert.Equal(ExecutionResultType.Success, result.ResultType);
                string repaired = Assert.Single(result.DownloadedImagePathList);
                Assert.StartsWith(CommonSettings.EllemexLocalAppDataFolder, repaired);
                Assert.Equal(bytes, File.ReadAllBytes(repaired));
                File.Delete(repaired);
            }
            File.Delete(photo);
        }
    }
}
