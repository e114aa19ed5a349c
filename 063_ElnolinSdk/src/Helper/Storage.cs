/*
 * Plain holder for a storage volume's name, capacity and free space, plus counts and sizes for
 * photos, video and audio; AirBurnServer.AddVolume passes it along with DeviceChanged.
 */
namespace Elnolin.Sdk.Helper
{
    public class Storage
    {
        public Storage()
        {
        }

        public string Name
        {
            get;
            set;
        }
        public long Capacity
        {
            get;
            set;
        }
        public long Free
        {
            get;
            set;
        }
        public long PhotoNumber
        {
            get;
            set;
        }
        public long PhotoSize
        {
            get;
            set;
        }
        public long VideoNumber
        {
            get;
            set;
        }
        public long VideoSize
        {
            get;
            set;
        }
        public long AudioNumber
        {
            get;
            set;
        }
        public long AudioSize
        {
            get;
            set;
        }
    }
}
