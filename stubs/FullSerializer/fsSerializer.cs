// Stand-in for the FullSerializer library (fsSerializer, fsData, fsJsonParser, fsResult), built on System.Text.Json.
// A value whose type differs from the declared one (every value of a Dictionary<string, object>) is written as
// {"$type": type name, "$content": value}, so it reads back as the type it was saved as.
namespace FullSerializer
{
	using System;
	using System.Collections;
	using System.Linq;
	using System.Text.Json;
	using System.Text.Json.Nodes;

	/// <summary>
	/// TrySerialize builds a JSON tree through Write, which recurses into dictionary entries with
	/// the dictionary's value type as their declared type, writes enums by name and leaves other
	/// values to System.Text.Json with fields included. TryDeserialize walks the tree back through
	/// Read, which looks up a saved type name first with Type.GetType and then in every loaded
	/// assembly. Any exception on either side becomes a failed fsResult carrying its message, and
	/// is not rethrown.
	/// </summary>
	public class fsSerializer
	{
		private const string TYPE_KEY = "$type";
		private const string CONTENT_KEY = "$content";

		private static readonly JsonSerializerOptions otherTypesOptions = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
		};

		public fsResult TrySerialize(Type storageType, object instance, out fsData data)
		{
			try
			{
				data = new fsData(Write(storageType, instance));
				return fsResult.Success;
			}
			catch (Exception e)
			{
				data = null;
				return fsResult.Fail("Serializing " + storageType + ": " + e.Message);
			}
		}

		public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
		{
			try
			{
				result = Read(storageType, data.Node);
				return fsResult.Success;
			}
			catch (Exception e)
			{
				return fsResult.Fail("Deserializing " + storageType + ": " + e.Message);
			}
		}

		private static JsonNode Write(Type declared, object value)
		{
			if (value is null)
			{
				return null;
			}

			var type = value.GetType();
			JsonNode node;
			var dictionary = value as IDictionary;
			if (dictionary != null)
			{
				var valueType = type.IsGenericType ? type.GetGenericArguments().Last() : typeof(object);
				var obj = new JsonObject();
				foreach (DictionaryEntry entry in dictionary)
				{
					obj[entry.Key.ToString()] = Write(valueType, entry.Value);
				}
				node = obj;
			}
			else if (type.IsEnum)
			{
				node = JsonValue.Create(value.ToString());
			}
			else
			{
				node = JsonSerializer.SerializeToNode(value, type, otherTypesOptions);
			}

			if (type == declared)
			{
				return node;
			}

			return new JsonObject { [TYPE_KEY] = type.FullName, [CONTENT_KEY] = node };
		}

		private static object Read(Type declared, JsonNode node)
		{
			if (node is null)
			{
				return null;
			}

			var obj = node as JsonObject;
			if (obj != null && obj.ContainsKey(TYPE_KEY))
			{
				return Read(FindType((string)obj[TYPE_KEY]), obj[CONTENT_KEY]);
			}

			if (declared == typeof(object))
			{
				// Hand-written entries without a type name: plain JSON values.
				var element = node.Deserialize<JsonElement>();
				switch (element.ValueKind)
				{
					case JsonValueKind.String:
						return element.GetString();
					case JsonValueKind.True:
					case JsonValueKind.False:
						return element.GetBoolean();
					case JsonValueKind.Number:
						int i;
						return element.TryGetInt32(out i) ? (object)i : element.GetDouble();
				}
			}

			if (typeof(IDictionary).IsAssignableFrom(declared) && obj != null)
			{
				var dictionary = (IDictionary)Activator.CreateInstance(declared);
				var valueType = declared.IsGenericType ? declared.GetGenericArguments().Last() : typeof(object);
				foreach (var pair in obj)
				{
					dictionary[pair.Key] = Read(valueType, pair.Value);
				}
				return dictionary;
			}

			if (declared.IsEnum)
			{
				return Enum.Parse(declared, node.GetValue<string>());
			}

			return node.Deserialize(declared, otherTypesOptions);
		}

		private static Type FindType(string name)
		{
			var type = Type.GetType(name);
			if (type is null)
			{
				type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t is not null);
			}
			if (type is null)
			{
				throw new InvalidOperationException("Unknown type " + name);
			}
			return type;
		}
	}

	/// <summary>A parsed or serialized JSON value; ToString() gives its JSON text.</summary>
	public class fsData
	{
		internal fsData(JsonNode node)
		{
			Node = node;
		}

		internal JsonNode Node { get; private set; }

		public override string ToString()
		{
			return Node is null ? "null" : Node.ToJsonString();
		}
	}

	public static class fsJsonParser
	{
		/// <summary>Malformed text throws.</summary>
		public static fsData Parse(string input)
		{
			return new fsData(JsonNode.Parse(input));
		}
	}

	public struct fsResult
	{
		private string error;

		public static fsResult Success
		{
			get { return new fsResult(); }
		}

		public static fsResult Fail(string message)
		{
			return new fsResult { error = message };
		}

		public bool Failed
		{
			get { return error is not null; }
		}

		/// <summary>Throws when the operation failed (this stand-in raises no warnings).</summary>
		public void AssertSuccessWithoutWarnings()
		{
			if (Failed)
			{
				throw new Exception(error);
			}
		}
	}
}
