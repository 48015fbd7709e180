using System;

namespace Evolution
{
	/// <summary>
	/// An interface for serializing and deserializing objects to and from JSON.
	/// </summary>
	public interface ISerializer
	{
		/// <summary>
		/// Serializes an object to a JSON string.
		/// </summary>
		/// <param name="value">The object to serialize.</param>
		/// <returns>A JSON string representation of the object.</returns>
		string Serialize(object value, Type type);

		/// <summary>
		/// Deserializes JSON into a new object of type T.
		/// </summary>
		/// <typeparam name="T">The type of object to create from JSON.</typeparam>
		/// <param name="json">A JSON string.</param>
		T Deserialize<T>(string json);

		/// <summary>
		/// Deserializes JSON into an object of type T.
		/// </summary>
		/// <param name="json">A JSON string.</param>
		/// <param name="type">The type of the object to create.</param>
		object Deserialize(string json, Type type);

		string Serialize<T>(T value, bool prettyJson = false);
	}
}
