// Stand-in for the SimpleJSON library (JSONClass): a JSON object, children kept in insertion order.
namespace SimpleJSON
{
	using System.Collections.Generic;
	using System.Text.Json;

	public class JSONClass : JSONNode
	{
		private readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

		/// <summary>A missing name gives a missing child (equal to null), which creates the entry when assigned through.</summary>
		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				return aKey is not null && items.TryGetValue(aKey, out node) ? node : new JSONMissing(this, aKey);
			}
			set { items[aKey] = value ?? new JSONData(null); }
		}

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items.GetAt(aIndex).Value : new JSONMissing(this, null); }
			set
			{
				if (aIndex >= 0 && aIndex < items.Count)
				{
					items.SetAt(aIndex, value ?? new JSONData(null));
				}
				else
				{
					Attach(null, value);
				}
			}
		}

		public IEnumerable<string> keys => items.Keys;

		public override int Count => items.Count;

		public override IEnumerable<JSONNode> Childs => items.Values;

		public void Add(string aKey, JSONNode aItem)
		{
			Attach(aKey, aItem);
		}

		// A child added without a name is filed under its position.
		internal override void Attach(string aKey, JSONNode aNode)
		{
			this[aKey ?? items.Count.ToString()] = aNode;
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (var pair in items)
			{
				writer.WritePropertyName(pair.Key);
				pair.Value.Write(writer);
			}
			writer.WriteEndObject();
		}
	}
}
