using System.Collections.Generic;
using System.Linq;
using DeviceManage.Converter;
using Newtonsoft.Json;

namespace DeviceManage.Helper
{
    /// <summary>
    /// Collection helpers for comparing device snapshots.
    /// </summary>
    public static class Extensions
    {
        private static readonly JsonSerializerSettings DeepCopySettings = new JsonSerializerSettings
        {
            // Members without a setter (Partitions, CapacityString...) are skipped, so a
            // collection read through its backing field is not filled a second time.
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters =
            {
                new InterfaceConverter<IDeviceInfo, DeviceInfo>(),
                new InterfaceConverter<IDevicePartitions, DevicePartitions>()
            }
        };

        /// <summary>
        /// True when both collections hold the same number of items. A null collection has no
        /// length to compare, so any null gives false.
        /// </summary>
        public static bool IsSameLenght<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            if (source == null || other == null)
            {
                return false;
            }

            return source.Count() == other.Count();
        }

        /// <summary>
        /// Independent copy of the object graph, made by writing it to JSON and reading it back.
        /// </summary>
        public static T DeepCopyViaJson<T>(this T source)
        {
            if (source == null)
            {
                return default(T);
            }

            string json = JsonConvert.SerializeObject(source, DeepCopySettings);
            return JsonConvert.DeserializeObject<T>(json, DeepCopySettings);
        }
    }
}
