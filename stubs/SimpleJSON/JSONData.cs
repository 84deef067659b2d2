// Stand-in for the SimpleJSON library (JSONData): one JSON value (string, number, true/false or null) kept as text.
namespace SimpleJSON
{
	using System.Globalization;
	using System.Text.Json;

	internal sealed class JSONData : JSONNode
	{
		internal enum Kind
		{
			String,
			Number,
			Bool,
			Null
		}

		private string text;
		private Kind kind;

		internal JSONData(string aText)
		{
			text = aText;
			kind = aText is null ? Kind.Null : Kind.String;
		}

		internal JSONData(string aText, Kind aKind)
		{
			text = aText;
			kind = aKind;
		}

		// A NaN or infinite float has no JSON number form, so it is kept as a string.
		internal static JSONData Number(float aValue)
		{
			var numberText = aValue.ToString("R", CultureInfo.InvariantCulture);
			return new JSONData(numberText, float.IsFinite(aValue) ? Kind.Number : Kind.String);
		}

		public override string Value => text ?? string.Empty;

		internal override void Assign(JSONData aData)
		{
			text = aData.text;
			kind = aData.kind;
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			switch (kind)
			{
				case Kind.Number:
					writer.WriteRawValue(text);
					break;
				case Kind.Bool:
					writer.WriteBooleanValue(text == "true");
					break;
				case Kind.Null:
					writer.WriteNullValue();
					break;
				default:
					writer.WriteStringValue(text);
					break;
			}
		}
	}
}
