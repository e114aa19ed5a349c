/*
 * Plain data holder for one phone: an untyped Id, a display name, its connection type and its
 * state.
 */
namespace BackItUp.Modules.Home.SmartPhone
{
    public class PhoneInfo
    {
        public object Id { get; set; }
        public string Name { get; set; }
        public PhoneConnectionType ConnectionType { get; set; }
        public PhoneState State { get; set; }

        public PhoneInfo()
        {
        }
    }
}
