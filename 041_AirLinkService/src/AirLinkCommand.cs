namespace AirLinkService
{
    /// <summary>
    /// Command ids shared with the phone app. Each group is a base value (65536 = 0x10000, 131072 =
    /// 0x20000) plus a small offset. The values must match what the phone sends and expects, so
    /// changing one breaks pairing or device info.
    /// </summary>
    public static class AirLinkCommand
    {
        /// <summary>
        /// device
        /// </summary>
        public const int Cmd_Device = 65536;

        /// <summary>
        /// get device base info, such as device code,name
        /// </summary>
        public const int Cmd_Device_Base = (Cmd_Device + 1);

        /// <summary>
        /// get device detail info, such as sotrage and model
        /// </summary>
        public const int Cmd_Device_Detail = (Cmd_Device + 2);

        /// <summary>
        /// wifi sync
        /// </summary>
        public const int Cmd_WifiSync = 131072;

        /// <summary>
        /// request authorize to use wifi sync, parameters: no needed
        /// returned device will display authorize page for user to authorize, 
        /// either verify authorize or refuse authorize must be returned to PC App
        /// </summary>
        public const int Cmd_WifiSync_Authorize_Request = (Cmd_WifiSync + 1);

        /// <summary>
        /// Authorize verify, parameters:string of verify number
        /// </summary>
        public const int Cmd_WifiSync_Authorize_Verify = (Cmd_WifiSync + 2);

        /// <summary>
        /// get server info , parameters : no needed
        /// 
        /// request app server info such as ip and connection string in order to start wifi sync
        /// must be called after authorizaed
        /// </summary>
        public const int Cmd_WifiSync_GetServerInfo = (Cmd_WifiSync + 16);
    }
}
