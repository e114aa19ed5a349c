/*
 * Three ordered sensitivity levels, numbered implicitly 0, 1 and 2.
 */
namespace BraveRex.Controls
{
    public enum Sensitivity
    {
        Low, Medium, High
    }
}
