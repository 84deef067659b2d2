// Stand-in for the SimpleJSON library (JSONArray): a JSON array.
namespace SimpleJSON
{
	using System.Collections.Generic;
	using System.Text.Json;

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> items = new List<JSONNode>();

		/// <summary>Setting a position past the end appends.</summary>
		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONMissing(this, null); }
			set
			{
				if (aIndex >= 0 && aIndex < items.Count)
				{
					items[aIndex] = value ?? new JSONData(null);
				}
				else
				{
					Add(value);
				}
			}
		}

		public override int Count => items.Count;

		public override IEnumerable<JSONNode> Childs => items;

		public void Add(JSONNode aItem)
		{
			items.Add(aItem ?? new JSONData(null));
		}

		internal override void Attach(string aKey, JSONNode aNode)
		{
			Add(aNode);
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (var item in items)
			{
				item.Write(writer);
			}
			writer.WriteEndArray();
		}
	}
}
