namespace CymeLix.NET.AI.Task.TaskStatus
{
}
