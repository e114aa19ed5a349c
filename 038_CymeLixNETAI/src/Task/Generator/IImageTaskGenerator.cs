/*
 * Adds a way to pass a remote image URL to a task generator.
 */
using CymeLix.NET.AI.Task.TaskStatus;

namespace CymeLix.NET.AI.Task.Generator
{
    public interface IImageTaskGenerator : ITaskGenerator
    {
        void UpdateRemoteImageUrl(string remoteImageUrl);
    }
}
