/*
 * Event payloads the executor raises: a step change, a status poll result for a task id, or a
 * byte-progress snapshot tagged with its HTTP progress type.
 */
namespace CymeLix.NET.AI.Executer
{
    using System;
    using CymeLix.NET.AI.Task.TaskStatus;
    using static CymeLix.NET.NativeLayer.AINativeWrapper;
    using CymeLix.NET.Utils;

    public class ProgressSection
    {
        public HttpProgressType HttpProgressType { get; set; }
        public double CompletedBytes { get; set; }
        public double TotalBytes { get; set; }

        /// <summary>
        /// The value is formatted to two decimals, so 512 of 2048 bytes gives "25.00%"; with
        /// TotalBytes at 0 the double division gives NaN or infinity instead of throwing.
        /// </summary>
        public string Percentage => string.Format("{0:0.00}%", CompletedBytes / TotalBytes * 100);

        public override string ToString()
        {
            return $"HttpProgressType: {HttpProgressType}, percentage: {Percentage}, CompletedBytes:{CompletedBytes}, TotalBytes:{TotalBytes}";
        }
    }
    public class TaskStatusEventArgs : System.EventArgs
    {
        public string TaskId { get; private set; }
        public DefaultTaskStatusResult DefaultTaskResult { get; set; }
        public TaskStatusEventArgs(string taskId, DefaultTaskStatusResult defaultTaskResult)
        {
            TaskId = taskId;
            DefaultTaskResult = defaultTaskResult;
        }
    }

    public class ExecuterEventArgs : System.EventArgs
    {
        public ExecutionStep ExecutionStep { get; set; }
        /// <summary>
        /// This is null for step-change events; only the two-argument constructor, which is used
        /// for progress events, sets it.
        /// </summary>
        public ProgressSection ProgressSection { get; private set; }
        public ExecuterEventArgs(ExecutionStep executionStep)
        {
            ExecutionStep = executionStep;
        }

        public ExecuterEventArgs(ExecutionStep executionStep, ProgressSection progressSection) : this(executionStep)
        {
            ExecutionStep = executionStep;
            ProgressSection = progressSection;
        }
    }
}
