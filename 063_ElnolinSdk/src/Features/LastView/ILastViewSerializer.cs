using System.Collections.Generic;

namespace Elnolin.Sdk.Features.LastView
{
	/// <summary>
	/// Serializes a data structure into a string or deserializes a data structure from a string
	/// </summary>
	public interface ILastViewSerializer
	{
		/// <summary>
		/// Deserializes a dictionary
		/// </summary>
		IDictionary<string, object> Deserialize(string text);

		/// <summary>
		/// Serializes a dictionary
		/// </summary>
		string Serialize(IDictionary<string, object> dictionary);
	}
}
