// Stand-in for the SimpleJSON library (JSON, JSONNode): a JSON node tree, parsed with System.Text.Json.
// A missing child reads as "" / 0, compares equal to null, and assigning through it creates it.
namespace SimpleJSON
{
	using System.Buffers;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using System.Text.Encodings.Web;
	using System.Text.Json;

	public static class JSON
	{
		/// <summary>Parses JSON text (trailing commas and comments allowed); malformed text throws.</summary>
		public static JSONNode Parse(string aJSON)
		{
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (var document = JsonDocument.Parse(aJSON, options))
			{
				return JSONNode.FromElement(document.RootElement);
			}
		}
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[string aKey]
		{
			get { return new JSONMissing(this, aKey); }
			set { Attach(aKey, value); }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONMissing(this, null); }
			set { Attach(null, value); }
		}

		/// <summary>The text of a value ("" for objects, arrays and missing children); setting it makes a string value.</summary>
		public virtual string Value
		{
			get { return string.Empty; }
			set { Assign(new JSONData(value)); }
		}

		public virtual int Count => 0;

		public virtual IEnumerable<JSONNode> Childs => Enumerable.Empty<JSONNode>();

		public float AsFloat
		{
			get
			{
				float result;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
			}
			set { Assign(JSONData.Number(value)); }
		}

		public virtual JSONArray AsArray => this as JSONArray;

		public virtual JSONClass AsObject => this as JSONClass;

		/// <summary>Compact JSON text that JSON.Parse reads back.</summary>
		public override string ToString()
		{
			var buffer = new ArrayBufferWriter<byte>();
			using (var writer = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Write(writer);
			}
			return Encoding.UTF8.GetString(buffer.WrittenSpan);
		}

		internal abstract void Write(Utf8JsonWriter writer);

		// Puts a child under this node (key null: append); only objects, arrays and missing children hold children.
		internal virtual void Attach(string aKey, JSONNode aNode)
		{
		}

		// Turns this node into the given value; only values and missing children change.
		internal virtual void Assign(JSONData aData)
		{
		}

		internal static bool IsNull(object aObject)
		{
			var missing = aObject as JSONMissing;
			return aObject is null || (missing is not null && missing.IsMissing);
		}

		internal static JSONNode FromElement(JsonElement aElement)
		{
			switch (aElement.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new JSONClass();
					foreach (var property in aElement.EnumerateObject())
					{
						obj[property.Name] = FromElement(property.Value);
					}
					return obj;
				case JsonValueKind.Array:
					var array = new JSONArray();
					foreach (var item in aElement.EnumerateArray())
					{
						array.Add(FromElement(item));
					}
					return array;
				case JsonValueKind.String:
					return new JSONData(aElement.GetString());
				case JsonValueKind.Number:
					return new JSONData(aElement.GetRawText(), JSONData.Kind.Number);
				case JsonValueKind.True:
				case JsonValueKind.False:
					return new JSONData(aElement.GetRawText(), JSONData.Kind.Bool);
				default:
					return new JSONData(null);
			}
		}

		public static bool operator ==(JSONNode a, object b)
		{
			return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public static implicit operator JSONNode(string s)
		{
			return s is null ? null : new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return d is null ? null : d.Value;
		}
	}

	/// <summary>
	/// What an indexer gives for a child that is not there. It reads as empty and equals null until
	/// something is assigned through it; then it creates itself (and its missing parents) in the tree.
	/// </summary>
	internal sealed class JSONMissing : JSONNode
	{
		private readonly JSONNode parent;
		private readonly string key;
		private JSONNode made;

		internal JSONMissing(JSONNode aParent, string aKey)
		{
			parent = aParent;
			key = aKey;
		}

		internal bool IsMissing => made is null;

		private JSONNode Make(JSONNode aNode)
		{
			if (made is null)
			{
				made = aNode;
				parent.Attach(key, aNode);
			}
			return made;
		}

		public override JSONNode this[string aKey]
		{
			get { return made is null ? new JSONMissing(this, aKey) : made[aKey]; }
			set { (made ?? Make(new JSONClass()))[aKey] = value; }
		}

		public override JSONNode this[int aIndex]
		{
			get { return made is null ? new JSONMissing(this, null) : made[aIndex]; }
			set { (made ?? Make(new JSONArray()))[aIndex] = value; }
		}

		public override string Value => made is null ? string.Empty : made.Value;

		public override int Count => made is null ? 0 : made.Count;

		public override IEnumerable<JSONNode> Childs => made is null ? Enumerable.Empty<JSONNode>() : made.Childs;

		public override JSONArray AsArray => (made ?? Make(new JSONArray())) as JSONArray;

		public override JSONClass AsObject => (made ?? Make(new JSONClass())) as JSONClass;

		internal override void Attach(string aKey, JSONNode aNode)
		{
			(made ?? Make(aKey is null ? new JSONArray() : new JSONClass())).Attach(aKey, aNode);
		}

		internal override void Assign(JSONData aData)
		{
			if (made is null)
			{
				Make(aData);
			}
			else
			{
				made.Assign(aData);
			}
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			if (made is null)
			{
				writer.WriteNullValue();
			}
			else
			{
				made.Write(writer);
			}
		}
	}
}
