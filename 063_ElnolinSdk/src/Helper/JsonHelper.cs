/*
 * Hand-rolled JSON writer and reader working on string-keyed dictionaries. SerializeJSObject
 * writes each entry as a quoted, escaped key followed by a value from SerializeData. It expands
 * IList values into arrays and recurses into Dictionary<string, object> values.
 * DeserializeJSObject scans one character at a time, tracking whether it is inside quotes, after a
 * colon or after a backslash. It collects raw key and value text until a comma, closing bracket or
 * closing brace ends the entry. Nested objects are read by a recursive call on the same reader and
 * arrays through a stack of lists, and DeserilizeData converts the collected value text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Elnolin.Sdk.Helper
{
    public static class JsonHelper
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static void SerializeJSObject(IDictionary<string, object> jsObject, TextWriter writer)
        {
            // first suppresses the comma before the first entry; every entry starts on a new line.
            bool first = true;
            writer.Write("{");
            foreach (var kvp in jsObject)
            {
                if (!first)
                {
                    writer.Write(",");
                }
                first = false;
                writer.WriteLine();
                writer.Write(string.Format(CultureInfo.InvariantCulture, "\"{0}\": ", BackItUp.CloudCall.EscapeJsonString(kvp.Key)));
                // Any IList, including the List<object> values the reader produces, is written as
                // a JSON array; strings are not IList and fall through.
                var arrayValues = kvp.Value as System.Collections.IList;
                if (arrayValues != null)
                {
                    bool firstValue = true;
                    writer.Write("[");
                    foreach (var arrayValue in arrayValues)
                    {
                        if (firstValue)
                        {
                            firstValue = false;
                        }
                        else
                        {
                            writer.Write(",");
                        }
                        SerializeData(arrayValue, writer);
                    }
                    writer.Write("]");
                }
                else
                    SerializeData(kvp.Value, writer);
            }
            writer.Write("}");
        }

        /// <summary>
        /// Dispatch order matters. Only a concrete Dictionary&lt;string, object&gt; recurses, and
        /// other dictionary types fall through to ToString. Strings are quoted and escaped, bools
        /// become lowercase literals and DateTime uses the round-trip o format in quotes.
        /// IFormattable values use the invariant culture, and a null value writes no text at all.
        /// </summary>
        private static void SerializeData(object data, TextWriter writer)
        {
            var childObject = data as Dictionary<string, object>;
            if (childObject != null)
            {
                SerializeJSObject(childObject, writer);
            }
            else
            {
                string stringValue = data as String;
                if (stringValue != null)
                {
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture,"\"{0}\"", BackItUp.CloudCall.EscapeJsonString(stringValue)));
                }
                else
                {
                    // as bool? yields null for anything but a boxed bool, so only real booleans
                    // take this branch.
                    bool? boolValue = data as bool?;
                    if (boolValue != null)
                    {
                        writer.WriteLine(boolValue == true ? "true" : "false");
                    }
                    else
                    {
                        if (data is DateTime)
                        {
                            writer.WriteLine("\"" + ((DateTime)data).ToString("o", CultureInfo.InvariantCulture) + "\"");
                        }
                        else if (data != null)
                        {
                            var formattable = data as IFormattable;
                            // Example: the double 3.5 is written as 3.5 whatever the current
                            // culture's decimal separator; a type without IFormattable is written
                            // unquoted through its own ToString.
                            writer.WriteLine(formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : data.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads until the closing brace of the current object or the end of the reader. Recursive
        /// calls share the reader, so after a nested object returns, scanning resumes right after
        /// its closing brace. Keys and values keep their quote characters while being collected.
        /// Keys are stripped of quotes and trimmed when stored, and values are converted by
        /// DeserilizeData.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static void DeserializeJSObject(IDictionary<string, object> jsObject, TextReader reader)
        {
            // True after the colon of an entry, so the following characters go to currentValue
            // instead of currentName.
            bool previousName = false;
            // Toggles on each unescaped quote; inside a string, structural characters are kept as
            // text.
            bool previousQuotes = false;
            // Set by a backslash inside a string. The backslash itself is dropped and the next
            // character is taken literally, so an escaped quote does not toggle previousQuotes;
            // for example, backslash followed by n becomes just n.
            bool previousSlash = false;
            string currentName = string.Empty;
            string currentValue = string.Empty;
            // Holds a nested object read by recursion until the next comma or brace stores it.
            IDictionary<string, object> childObject = null;
            var jsonArrayStack = new Stack<IList<object>>();
            IList<object> currentArray = null;
            int charPos = -1;
            while ((charPos = reader.Read()) >= 0)
            {
                var chr = (char)charPos;

                // Control characters, including newlines and tabs from formatted input or inside
                // strings, are dropped everywhere.
                if (char.IsControl(chr)) //remove special characters
                {
                    continue;
                }

                if (previousQuotes && chr == '\\' && !previousSlash)
                {
                    previousSlash = true;
                    continue;
                }

                if (chr == '"' && !previousSlash)
                {
                    previousQuotes = !previousQuotes;
                }

                switch (chr)
                {
                    case '[' ://start of the json array  
                        if (!previousQuotes)
                        {
                            // A bracket before any colon, such as a top-level array, is skipped
                            // and opens no list.
                            if (!previousName)
                            {
                                continue; //do nothing for first one
                            }
                            //start a new array in a stack
                            jsonArrayStack.Push(new List<object>());
                            continue;
                        }
                        break;

                    case '{' ://start of the JSObject                   
                        if (!previousQuotes)
                        {
                            // The outermost opening brace comes before any colon and is skipped; a
                            // brace after a colon starts a nested object.
                            if (!previousName) //start a new JSObject
                            {
                                continue;
                            }

                            // The recursive call consumes the nested object up to and including
                            // its closing brace.
                            childObject = new Dictionary<string, object>();
                            DeserializeJSObject(childObject, reader); //recursive call
                            continue;
                        }
                        break;

                    case ']': //end of an Json Array or JValue
                    case '}': //end of the JSObject or JValue
                    case ',': //end of an array value
                        if (!previousQuotes) //new property entered
                        {
                            if (previousName)
                            {
                                object jsobject = null;
                                // Priority order: a just-closed array, then a nested object, then
                                // collected value text; empty text leaves jsobject null.
                                if (currentArray != null)
                                {
                                    jsobject = currentArray;
                                    currentArray = null;
                                }
                                else
                                    if (childObject != null)
                                    {
                                        jsobject = childObject;
                                        childObject = null;
                                    }
                                    else
                                        if (!string.IsNullOrEmpty(currentValue))
                                        {
                                            jsobject = DeserilizeData(currentValue);
                                            currentValue = string.Empty;
                                        }

                                //property value is JValue
                                if (jsonArrayStack.Count > 0)
                                {
                                    // Inside an array every element is added, but a closing
                                    // bracket with nothing collected adds nothing. For example, []
                                    // becomes an empty list and [1,2] a list holding 1 and 2.
                                    if (jsobject != null || chr != ']')
                                    {
                                        jsonArrayStack.Peek().Add(jsobject); //  array in a stack
                                    }
                                }
                                else
                                    if (!string.IsNullOrEmpty(currentName))
                                    {
                                        // Quotes are stripped from the key and whitespace trimmed;
                                        // a duplicate key overwrites the earlier value.
                                        currentName = currentName.Replace("\"", "").Trim();
                                        jsObject[currentName] = jsobject;
                                        currentName = string.Empty;
                                        // Resetting previousName sends the next characters back to
                                        // collecting a new key.
                                        previousName = false;
                                    }

                                if (chr == ']')
                                {
                                    // The popped list waits in currentArray until the next comma
                                    // or brace stores it, either as a property value or as an
                                    // element of an enclosing array.
                                    currentArray = jsonArrayStack.Pop();
                                }
                            }
                            // A closing brace ends this call and returns control to the caller or
                            // the enclosing recursion.
                            if (chr == '}')
                            {
                                return;
                            }
                            continue;
                        }
                        break;

                    case ':': //end of key
                        if (!previousQuotes)
                        {
                            // A colon outside quotes switches collection from the key to the value
                            // and is not stored.
                            previousName = true;
                            continue; // we dont need to process these chars
                        }
                        break;
                }

                if (previousName == true)
                {
                    // Value text keeps quotes and spaces; DeserilizeData relies on the quotes to
                    // recognize strings.
                    currentValue = currentValue + chr; //preserve quotes so we can check later on for dates
                }
                else
                {
                    currentName = currentName + chr; //preserve quotes 
                }

                // Clears the escape flag once the escaped character has been stored.
                previousSlash = false;
            }
        }

        /// <summary>
        /// Any quote marks a string: all quotes are removed, and a string that DateTime.TryParse
        /// accepts under the current culture becomes a DateTime, while other strings are trimmed.
        /// Unquoted text is tried as long, then invariant double, then bool; anything else,
        /// including null, yields null. Example: 42 gives a long, 4.2 a double and true a bool.
        /// </summary>
        private static object DeserilizeData(string value)
        {
            if (value.Contains('"')) //its a string
            {
                value = value.Replace("\"", "");

                // Strings of ten characters or fewer are never parsed as dates.
                if (value.Length > 10)
                {
                    DateTime tempDateValue = DateTime.MinValue;
                    if (DateTime.TryParse(value, out tempDateValue))
                    {
                        return tempDateValue;
                    }
                }
                return value.Trim();
            }

            long longValue = 0;
            // Integers are tried first, so 7 becomes a long rather than a double; this parse uses
            // the current culture.
            if (long.TryParse(value, out longValue))
            {
                return longValue;
            }

            double doubleValue = 0;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
            {
                return doubleValue;
            }

            bool boolValue = false;
            if (bool.TryParse(value, out boolValue))
            {
                return boolValue;
            }

            return null;
        }
    }
}
