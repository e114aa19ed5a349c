/*
 * Holds one discovered network share as an IP, a machine name and a share name, and builds its UNC
 * path from them.
 */
namespace BackItUp.Infrastructure.UPnP
{
    public class UPnPDeviceInfo
    {
        private string _ip;
        private string _machineName;
        private string _shareName;

        public UPnPDeviceInfo(string ip, string machineName, string shareName)
        {
            _ip = ip;
            _machineName = machineName;
            _shareName = shareName;
        }

        public string Ip
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public string MachineName
        {
            get { return _machineName; }
            set { _machineName = value; }
        }

        public string ShareName
        {
            get { return _shareName; }
            set { _shareName = value; }
        }

        public string Path
        {
            // For IP "host" and share "data" this yields \\host\data; the scanner compares this
            // string to keep duplicate shares out of its list.
            get { return @"\\" + Ip + @"\" + ShareName; }
        }
    }
}
