/*
 * Stores objects in PlayerPrefs as Base64 text of their BinaryFormatter bytes and reads them back.
 * Save encodes and writes under the key, and Load reads and decodes. The one shared formatter uses
 * AllowedTypesBinder, so reading a type outside its rules throws, and Decode turns that into the
 * default value.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerPrefsSerializer
{
	private static readonly bool DEBUG_ENABLED = false;

	private static BinaryFormatter bf = new BinaryFormatter
	{
		Binder = new AllowedTypesBinder()
	};

	public static bool Save(string prefKey, object serializableObject)
	{
		if (PlayerPrefsSerializer.DEBUG_ENABLED)
		{
			Debug.LogFormat("[PlayerPrefsSerializer] Save({0}, {1})", prefKey, serializableObject.GetType());
		}
		string value = PlayerPrefsSerializer.Encode(serializableObject);
		try
		{
			PlayerPrefs.SetString(prefKey, value);
		}
		catch (PlayerPrefsException ex)
		{
			// The logged size is the Base64 character count divided by 1000; Base64 is about 4/3
			// of the raw bytes, so 300 bytes log as 0.4KB.
			Debug.LogErrorFormat("[PlayerPrefsSerializer] Unable to save serialized object to PlayerPrefs, most likely reached the 1MB storage limit in PlayerPrefs! (approx size: {0}KB)", value.Length * 0.001f);
			Debug.LogException(ex);
			return false;
		}
		return true;
	}

	public static T Load<T>(string prefKey)
	{
		if (PlayerPrefsSerializer.DEBUG_ENABLED)
		{
			Debug.LogFormat("[PlayerPrefsSerializer] Load({0})", prefKey);
		}
		// A missing key gives default(T), null for reference types, without touching the
		// formatter.
		if (!PlayerPrefs.HasKey(prefKey))
		{
			return default(T);
		}
		string serializedObject = PlayerPrefs.GetString(prefKey);
		return PlayerPrefsSerializer.Decode<T>(serializedObject);
	}

	private static string Encode(object serializableObject)
	{
		if (PlayerPrefsSerializer.DEBUG_ENABLED)
		{
			Debug.LogFormat("[PlayerPrefsSerializer] Encode({0})", serializableObject.GetType());
		}
		MemoryStream memoryStream = new MemoryStream();
		PlayerPrefsSerializer.bf.Serialize(memoryStream, serializableObject);
		return Convert.ToBase64String(memoryStream.ToArray());
	}

	private static T Decode<T>(string serializedObject)
	{
		if (PlayerPrefsSerializer.DEBUG_ENABLED)
		{
			Debug.LogFormat("[PlayerPrefsSerializer] Decode({0})", serializedObject.GetType());
		}
		MemoryStream serializationStream = new MemoryStream(Convert.FromBase64String(serializedObject));
		T result;
		// Only SerializationException, including the binder's rejections, becomes default(T); any
		// other failure, such as the cast to T, propagates.
		try
		{
			result = (T)PlayerPrefsSerializer.bf.Deserialize(serializationStream);
		}
		catch (SerializationException ex)
		{
			Debug.LogErrorFormat("[PlayerPrefsSerializer] Unable to decode serializedObject, most likely due to corruption or changes in progress classes, returning default value. (ERROR: {0}", ex);
			result = default(T);
		}
		return result;
	}

	private sealed class AllowedTypesBinder : SerializationBinder
	{
		private static readonly Assembly[] allowedAssemblies = new Assembly[]
		{
			typeof(object).Assembly,
			typeof(Uri).Assembly,
			typeof(System.Linq.Enumerable).Assembly,
			typeof(PlayerPrefsSerializer).Assembly
		};

		/// <summary>
		/// The stream's assembly name is cut to its simple name and matched against the allowed
		/// list, then the type is resolved in that loaded assembly by its full name. A type that
		/// doesn't resolve or fails IsAllowed throws.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			string simpleName = new AssemblyName(assemblyName).Name;
			foreach (Assembly assembly in AllowedTypesBinder.allowedAssemblies)
			{
				if (assembly.GetName().Name == simpleName)
				{
					Type type = Type.GetType(typeName + ", " + assembly.FullName);
					if (type != null && AllowedTypesBinder.IsAllowed(type))
					{
						return type;
					}
				}
			}
			throw new SerializationException("Type not allowed: " + typeName);
		}

		/// <summary>
		/// Arrays are judged by their element type, and generic types by every type argument and
		/// then by the type itself: List&lt;int&gt; passes, but a Dictionary with a delegate
		/// argument fails. Types from this program's assembly pass outright; otherwise only
		/// primitives, enums, string, object, System value types such as DateTime, and
		/// System.Collections or System.Collections.Generic types pass.
		/// </summary>
		private static bool IsAllowed(Type type)
		{
			if (type.IsArray)
			{
				return AllowedTypesBinder.IsAllowed(type.GetElementType());
			}
			if (type.IsGenericType)
			{
				foreach (Type argument in type.GetGenericArguments())
				{
					if (!AllowedTypesBinder.IsAllowed(argument))
					{
						return false;
					}
				}
			}
			if (type.Assembly == typeof(PlayerPrefsSerializer).Assembly)
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(type))
			{
				return false;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object))
			{
				return true;
			}
			return (type.IsValueType && type.Namespace == "System") || type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections";
		}
	}
}
