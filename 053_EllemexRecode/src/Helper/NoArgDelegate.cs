namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// A method without arguments or result, queued on a dispatcher.
    /// </summary>
    public delegate void NoArgDelegate();
}
