using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Galretix.Framework.Data
{
	/// <summary>
	/// BinaryFormatter only handles types marked [Serializable]; the same T must be used to read
	/// back.
	/// </summary>
	public class Serializer
	{
		/// <summary>
		/// Serializes to byte.
		/// </summary>
		/// <returns>The to byte.</returns>
		/// <param name="data">Data.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static byte[] SerializeToByte<T>(T data) {
			//Memory Stream
			BinaryFormatter bf = new BinaryFormatter ();
			MemoryStream ms = new MemoryStream ();

			// Exceptions are logged and rethrown, so the caller never gets partial bytes.
			try {
				bf.Serialize (ms, data);
			} catch (Exception e) {
				Debug.LogException(e);
				throw;
			} finally {
				ms.Close ();
			}

			// ToArray still works on a closed MemoryStream.
			return ms.ToArray ();
		}

		/// <summary>
		/// Serializes to string.
		/// </summary>
		/// <returns>The to string.</returns>
		/// <param name="data">Data.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static string SerializeToString<T>(T data) {
			byte[] serialized_bytes = SerializeToByte<T> (data);
			// Base64 takes 4 characters per 3 bytes, padded; e.g. 30 bytes become 40 characters.
			string tSerializedString = Convert.ToBase64String(serialized_bytes);

			return tSerializedString;
		}

		/// <summary>
		/// Deserializes from byte.
		/// </summary>
		/// <returns>The from byte.</returns>
		/// <param name="data">Data.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T DeserializeFromByte<T>(byte[] data) {
			BinaryFormatter bf = new BinaryFormatter ();
			MemoryStream ms = new MemoryStream (data);

			T returnObject = default(T);

			// On failure the exception is logged and default(T) is returned, which is null for
			// reference types.
			try {
				returnObject = (T)bf.Deserialize(ms);
			}
			catch(Exception e) {
				Debug.LogException(e);
			}
			finally {
				ms.Close ();
			}

			return returnObject;
		}

		/// <summary>
		/// Deserializes from string.
		/// </summary>
		/// <returns>The from string.</returns>
		/// <param name="data">Data.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T DeserializeFromString<T>(string data) {
			// Invalid Base64 throws FormatException here; this is not caught.
			byte[] serialized_bytes = Convert.FromBase64String (data);

			return DeserializeFromByte<T> (serialized_bytes);
		}
	}

}
