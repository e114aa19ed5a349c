/*
 * Holds four integer bit-rate and frame limits plus a default bit rate as plain public fields,
 * with no validation.
 */
using DorleRex.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Windows;
using System.Security.Policy;
using System.Windows.Interop;
using System.Management;

namespace DorleRex.ViewModels
{
    public class BitRate
    {
        public int dwMaxMBPS;

        public int dwMaxFS;

        public int dwMaxBR;

        public int defaultBR;
    }
}
