/*
 * Small extension helpers for null and empty checks, plus a deep copy of an object graph made by
 * binary serialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DorleRex.Helper
{
    internal static class Extension
    {
        internal static bool IsNull(this object obj)
        {
            return obj == null;
        }

        internal static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        internal static bool IsNullOrEmpty<T>(this IEnumerable<T> list)
        {
            // Any() stops after the first element, so only one item of a lazy sequence is
            // evaluated.
            return list == null || !list.Any();
        }

        /// <summary>
        /// Serializes obj into memory and deserializes it, so the result shares no references with
        /// the source. Every type in the graph must be serializable. A SerializationException is
        /// written to the console and rethrown, and other exceptions propagate unchanged.
        /// </summary>
        public static object DepthClone(this object obj)
        {
            object retval = new Object();
            using (Stream stream = new MemoryStream())
            {
                IFormatter formatter = new BinaryFormatter();
                try
                {
                    formatter.Serialize(stream, obj);
                    stream.Seek(0, SeekOrigin.Begin);
                    retval = formatter.Deserialize(stream);
                }
                catch (SerializationException e)
                {
                    Console.WriteLine("Failed to serialize. Reason: " + e.Message);
                    throw;
                }
            }
            return retval;
        }        
    }
}
