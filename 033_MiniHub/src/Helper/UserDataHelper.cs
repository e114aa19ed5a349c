namespace MiniHub.Helper
{
    /// <summary>
    /// The browser's usage statistics collection for the analytics service. The browser starts
    /// none (only the hub collects, with its own Elnolin.Helper.UserDataHelper), so stopping it
    /// when the window closes has nothing to end.
    /// </summary>
    public class UserDataHelper
    {
        private static readonly UserDataHelper instance = new UserDataHelper();

        public static UserDataHelper Instance
        {
            get { return instance; }
        }

        public void StopCollection()
        {
        }
    }
}
