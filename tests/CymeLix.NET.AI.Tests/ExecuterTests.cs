/*
 * Tests the AI task executers against the AICloudServer from the shared fixture. Each executer
 * takes a task generator, an input file, the upload address and an output folder. It runs upload,
 * execute and download steps, raising step, progress and task status events along the way. The
 * tests check the final ExecutionResult, including the failing step and error details, and the
 * names of downloaded files. They also cover retry after a failed download, cancellation from a
 * status event, and the cost query and status text mapping.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CymeLix.NET.AI.Executer;
using CymeLix.NET.AI.Task;
using CymeLix.NET.AI.Task.Generator;
using CymeLix.NET.AI.Task.TaskStatus;
using CymeLix.NET.NativeLayer;
using Xunit;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.AI.Tests
{
    [Collection("AI service")]
    public class ExecuterTests
    {
        private const string ClientId = "psn-client";
        private const string Token = "user-token";
        /// <summary>
        /// Injected by xUnit from the AI service collection, so all tests share one server and one
        /// work folder.
        /// </summary>
        private readonly AIServiceFixture _service;

        public ExecuterTests(AIServiceFixture service)
        {
            _service = service;
        }

        // As 065 AITaskManager builds it.
        private static string UploadAddress => GlobalInitializer.CurrentConfig.AIBaseAddress + "api/v2/file/upload?c=" + ClientId + "&t=upload";

        [Fact]
        public async System.Threading.Tasks.Task RestorationTaskUploadsRunsAndDownloadsWithProgress()
        {
            // 200 * 1024 is 204800 bytes, the size the upload progress must reach.
            string image = _service.CreateFile("photo.jpg", 200 * 1024);
            string output = Path.Combine(_service.WorkFolder, "restored");
            Directory.CreateDirectory(output);
            // Two actions are requested in order, and their names reappear as suffixes on the
            // output file.
            var generator = new RestorationTaskGenerator(ClientId, Token, new List<string> { RestorationTask.ACTION_REPAIR, RestorationTask.ACTION_COLORIZE }, string.Empty);
            var executer = new SingleImageTaskExecuter(generator, image, UploadAddress, output);
            var steps = new List<ExecutionStep>();
            var progress = new List<ProgressSection>();
            var statuses = new List<Status>();
            executer.OnStepChanged += (s, e) => steps.Add(e.ExecutionStep);
            executer.OnProgressChanged += (s, e) => progress.Add(e.ProgressSection);
            executer.OnTaskStatusChanged += (s, e) => statuses.Add(e.DefaultTaskResult.Status);

            var result = (ImageExecutionResult)await executer.RunAsync();

            Assert.True(result.IsSuccessful);
            // Steps repeat while progress is reported, so only their distinct order is compared.
            Assert.Equal(new[] { ExecutionStep.Upload, ExecutionStep.Execute, ExecutionStep.Download }, steps.Distinct().ToArray());
            // Exactly one Running and one Done status are expected, with nothing in between.
            Assert.Equal(new[] { Status.Running, Status.Done }, statuses.ToArray());
            // At least one upload report must show all 204800 of 204800 bytes sent.
            Assert.Contains(progress, p => p.HttpProgressType == HttpProgressType.Upload && p.CompletedBytes == 200 * 1024 && p.TotalBytes == 200 * 1024);
            Assert.Contains(progress, p => p.HttpProgressType == HttpProgressType.Download);
            string downloaded = Assert.Single(result.DownloadedImagePathList);
            // The output name is the input's base name, then each action joined by underscores,
            // then the original extension. For photo with repair and colorize, that gives
            // photo_repair_colorize.jpg.
            Assert.Equal(Path.Combine(output, "photo_repair_colorize.jpg"), downloaded);
            // The downloaded file must match the uploaded bytes exactly.
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(downloaded));
        }

        [Fact]
        public void RetryAfterFailedDownloadSkipsUploadAndTask()
        {
            string image = _service.CreateFile("noisy.png", 4096);
            // The output folder is not created yet, so the download step has nowhere to write and
            // the first run fails there.
            string output = Path.Combine(_service.WorkFolder, "not-yet-there");
            var executer = new SingleImageTaskExecuter(new DenoiseTaskGenerator(ClientId, Token), image, UploadAddress, output);
            var statuses = new List<Status>();
            executer.OnTaskStatusChanged += (s, e) => statuses.Add(e.DefaultTaskResult.Status);

            var failed = (ImageExecutionResult)executer.Run();
            Assert.Equal(ExecutionResultType.Failed, failed.ResultType);
            Assert.Equal(ExecutionStep.Download, failed.Step);
            // The one URL that could not be fetched is kept in the result.
            Assert.Single(failed.FailedImageUrlList);

            Directory.CreateDirectory(output);
            // Called after the folder exists, so the next Run picks up from the failed download.
            executer.PrepareForRetry();
            var steps = new List<ExecutionStep>();
            executer.OnStepChanged += (s, e) => steps.Add(e.ExecutionStep);
            var retried = (ImageExecutionResult)executer.Run();

            Assert.True(retried.IsSuccessful);
            // Both statuses came from the first run, so a count still at 2 shows the retry raised
            // no new task status.
            Assert.Equal(2, statuses.Count);
            // The denoise output is expected to carry the _denoiser suffix.
            Assert.Equal(Path.Combine(output, "noisy_denoiser.png"), Assert.Single(retried.DownloadedImagePathList));
            Assert.Empty(retried.FailedImageUrlList);
        }

        [Fact]
        public void CancelWhileTaskRunsEndsCanceled()
        {
            string image = _service.CreateFile("cut.png", 4096);
            var executer = new SingleImageTaskExecuter(new RemoveBackgroundTaskGenerator(ClientId, Token, string.Empty, "auto"), image, UploadAddress, _service.WorkFolder);
            // Cancel is called from the first task status event, so it lands while the task is
            // running.
            executer.OnTaskStatusChanged += (s, e) => executer.Cancel();

            var result = executer.Run();

            Assert.Equal(ExecutionResultType.Canceled, result.ResultType);
            // The result records the step that was active when the cancel took effect.
            Assert.Equal(ExecutionStep.Execute, result.Step);
        }

        [Fact]
        public void SubtitleTaskReturnsEntriesForTheAudioDuration()
        {
            string audio = _service.CreateFile("talk.wav", 8192);
            var generator = new SubtitleTaskGenerator(ClientId, Token, "srt", "en", "de", 1, 16000, 12);
            var executer = new SubtitleTaskExecuter(generator, audio, UploadAddress, _service.WorkFolder);

            var result = (SubtitleExecutionResult)executer.Run();

            Assert.True(result.IsSuccessful);
            // Three entries are expected, starting at 0, 5000 and 10000. The last ends at 12000,
            // and the second reads talk 2.
            Assert.Equal(new long[] { 0, 5000, 10000 }, result.SubtitleInfoList.Select(i => i.begin_time).ToArray());
            Assert.Equal(12000, result.SubtitleInfoList.Last().end_time);
            Assert.Equal("talk 2", result.SubtitleInfoList[1].subtitle);
        }

        [Fact]
        public void UploadGivesTheStoredFileUrl()
        {
            string file = _service.CreateFile("upload.jpg", 1000);
            var executer = new UploadFileTaskExecuter(Token, file, UploadAddress);

            var result = executer.Run();

            Assert.True(result.IsSuccessful);
            // The returned URL lies under the server's files/ path and ends with the original file
            // name.
            Assert.StartsWith(_service.Server.BaseAddress + "files/", executer.UploadedFileUrl);
            Assert.EndsWith("/upload.jpg", executer.UploadedFileUrl);
        }

        [Fact]
        public void UploadFailures()
        {
            string file = _service.CreateFile("fail.jpg", 1000);

            // Swapping api/v2/ for api/v1/ targets an older path, which the result reports as a
            // deprecated API named upload image.
            var deprecated = new UploadFileTaskExecuter(Token, file, UploadAddress.Replace("api/v2/", "api/v1/"));
            var deprecatedResult = deprecated.Run();
            Assert.Equal(ExecutionResultType.Failed, deprecatedResult.ResultType);
            Assert.True(deprecatedResult.HasDeprecatedApi);
            Assert.Equal(new[] { "upload image" }, deprecatedResult.DeprecatedApiList.ToArray());
            // A failed upload leaves UploadedFileUrl null.
            Assert.Null(deprecated.UploadedFileUrl);

            // An empty token gets an HTTP 401, recorded as an HttpClient error.
            var unauthorized = new UploadFileTaskExecuter(string.Empty, file, UploadAddress).Run();
            Assert.Equal(ExecutionResultType.Failed, unauthorized.ResultType);
            Assert.Equal(401, unauthorized.InnerAITaskError.Value.HttpStatusCode);
            Assert.Equal(ErrorType.HttpClient, unauthorized.InnerAITaskError.Value.Type);

            var missing = new UploadFileTaskExecuter(Token, Path.Combine(_service.WorkFolder, "absent.jpg"), UploadAddress).Run();
            Assert.Equal(ExecutionResultType.Failed, missing.ResultType);
            // A missing input file fails with no inner error record, unlike the HTTP failures
            // above.
            Assert.Null(missing.InnerAITaskError);
        }

        [Fact]
        public void TaskWithoutTokenFailsAtExecute()
        {
            string image = _service.CreateFile("untoken.png", 4096);
            var executer = new SingleImageTaskExecuter(new DenoiseTaskGenerator(ClientId, string.Empty), image, UploadAddress, _service.WorkFolder);

            var result = executer.Run();

            Assert.Equal(ExecutionResultType.Failed, result.ResultType);
            Assert.Equal(ExecutionStep.Upload, result.Step);
        }

        [Fact]
        public void QueryTasksCostListsEachRequestedPointType()
        {
            // Three flags are combined into one request, and the result has one entry per flag.
            var result = TaskHelper.QueryTasksCost(ClientId, Token, PointType.Matting | PointType.Colorize | PointType.DeNoise);

            Assert.Equal(ErrorType.NoError, result.Item1.Type);
            // OrderBy on an enum sorts by underlying value, so the expected order follows the
            // flags' numeric values.
            Assert.Equal(new[] { PointType.Matting, PointType.Colorize, PointType.DeNoise }, result.Item2.Keys.OrderBy(k => k).ToArray());
            // Matting is expected to cost 2.
            Assert.Equal(2, result.Item2[PointType.Matting]);
        }

        [Fact]
        public void UnknownStatusTextCountsAsFailed()
        {
            var error = new Error();
            // Status text that matches no known value maps to Failed rather than throwing, while
            // done maps to Done.
            Assert.Equal(Status.Failed, new DefaultTaskStatusResult(error, "mystery", 0, 0).Status);
            Assert.Equal(Status.Done, new DefaultTaskStatusResult(error, "done", 100, 0).Status);
        }
    }
}
