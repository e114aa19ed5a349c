namespace DorleRex.Helper
{
    /// <summary>
    /// Represents a method that has an argument and a return value.
    /// </summary>
    public delegate TResult Func<T, TResult>(T arg);
}
