using System;
using System.Globalization;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	/// <summary>
	/// A call from the module: the function name and its decoded arguments (string, double, bool,
	/// null, ArrayList for an array, Hashtable for an object).
	/// </summary>
	public class ExternalInterfaceCall
	{
		private readonly string _functionName;
		private readonly object[] _arguments;

		public string FunctionName { get { return _functionName; } }

		internal ExternalInterfaceCall(string functionName, object[] arguments)
		{
			_functionName = functionName;
			_arguments = arguments;
		}

		/// <summary>
		/// Gets an argument as T. An argument the module left out, or sent as null, gives default(T).
		/// </summary>
		public T GetArgument<T>(int index)
		{
			object value = index < _arguments.Length ? _arguments[index] : null;
			if (value == null)
			{
				return default(T);
			}
			if (value is T)
			{
				return (T)value;
			}
			return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Gets binary data, which the module sends as a base64 string.
		/// </summary>
		public byte[] GetBinaryArgument(int index)
		{
			string data = GetArgument<string>(index);
			return data == null ? null : Convert.FromBase64String(data);
		}
	}
}
