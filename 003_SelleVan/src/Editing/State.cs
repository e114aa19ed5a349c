/*
 * Internal state codes 0 to 3: Ready, Running, Compeleted and Failed.
 */
namespace SelleVan.Editing
{
    internal enum State
    {
        Ready = 0,
        Running = 1,
        Compeleted = 2,
        Failed = 3,
    }
}
