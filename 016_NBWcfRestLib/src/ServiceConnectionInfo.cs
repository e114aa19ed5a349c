namespace NBWcfRestLib
{
    /// <summary>
    /// How a phone reaches the file service; published as JSON by FileTransferService.
    /// </summary>
    public class ServiceConnectionInfo
    {
        public string ServiceName { get; set; }

        public string HostName { get; set; }

        public int ServicePort { get; set; }

        public string[] Addresses { get; set; }
    }
}
