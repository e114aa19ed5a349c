namespace DorleRex.Helper
{
    /// <summary>
    /// Delegate type for a callback that takes no arguments and returns nothing.
    /// </summary>
    public delegate void EmptyAction();
}
