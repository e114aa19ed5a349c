namespace Elnolin.Helper
{
    /// <summary>
    /// The system's special folders by their shell (CSIDL) numbers.
    /// </summary>
    public enum SpecialFolder
    {
        CSIDL_MYVIDEO = 14,
    }
}
