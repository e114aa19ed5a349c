/*
 * Keeps one process-wide switch, IsEnableNetworkNode, on a shared instance that Default creates on
 * first read and returns from then on.
 */
namespace ZennoRo
{
    public class DataFactorySetting
    {

        private static DataFactorySetting defaultSetting;
        public static DataFactorySetting Default
        {
            get
            {
                if (defaultSetting == null)
                {
                    defaultSetting = new DataFactorySetting();
                }
                return defaultSetting;
            }
        }

        public bool IsEnableNetworkNode
        {
            get;
            set;
        }
    }
}
