/*
 * Contract for building a BaseTask and returning a token string.
 */
using CymeLix.NET.AI.Task.TaskStatus;

namespace CymeLix.NET.AI.Task.Generator
{
    public interface ITaskGenerator
    {
        BaseTask CreateTask();
        string GetToken();
    }
}
