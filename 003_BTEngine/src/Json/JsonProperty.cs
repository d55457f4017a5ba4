/*
 * One JSON value as JsonObject hands it over: an object (kept as a JsonObject), an array of
 * JsonProperty items, a string (escapes decoded), a number or boolean (kept as its text) or null.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Text;

namespace Json
{
	public class JsonProperty
	{
		private JsonPropertyType _type = JsonPropertyType.Null;
		private string _value;
		private JsonObject _object;
		private List<JsonProperty> _items;

		public JsonPropertyType Type {
			get { return this._type; }
		}

		public string Value {
			get {
				// Containers give their serialized text, so Value on an object or array equals
				// ToString().
				if (this._type == JsonPropertyType.Object || this._type == JsonPropertyType.Array) {
					return this.ToString ();
				}
				return this._value;
			}
		}

		public List<JsonProperty> Items {
			get { return this._items; }
		}

		public JsonProperty this [string PropertyName] {
			get { return this._object == null ? null : this._object [PropertyName]; }
		}

		public void Parse (ref string jsonString)
		{
			string text = jsonString.Trim ();
			// Resets all three fields so that reparsing a property keeps nothing from its previous
			// type.
			this._value = null;
			this._object = null;
			this._items = null;
			if (text.Length == 0 || text == "null") {
				this._type = JsonPropertyType.Null;
			} else if (text [0] == '{') {
				this._type = JsonPropertyType.Object;
				this._object = new JsonObject (text);
			} else if (text [0] == '[') {
				this._type = JsonPropertyType.Array;
				this._items = new List<JsonProperty> ();
				this.ParseItems (text);
			} else if (text [0] == '"' || text [0] == '\'') {
				// A quoted string needs the same quote at both ends, and single quotes are
				// accepted as well as double.
				if (text.Length < 2 || text [text.Length - 1] != text [0]) {
					throw new ArgumentException ("传入文本不符合Json格式!" + text);
				}
				this._type = JsonPropertyType.String;
				this._value = Unescape (text.Substring (1, text.Length - 2));
			} else if (text == "true" || text == "false") {
				this._type = JsonPropertyType.Bool;
				this._value = text;
			} else {
				double number;
				// The text is only checked as an invariant-culture number and is stored as
				// written, so 1e3 keeps that form until GetValue converts it.
				if (!double.TryParse (text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
					throw new ArgumentException ("传入文本不符合Json格式!" + text);
				}
				this._type = JsonPropertyType.Number;
				this._value = text;
			}
		}

		//按顶层逗号拆分数组元素，跳过引号内与嵌套括号内的逗号
		private void ParseItems (string text)
		{
			// For [1,[2,3],"a,b"] the result is the items 1, [2,3] and "a,b". Inside quotes a
			// backslash skips the next character, so an escaped quote does not end the string.
			int depth = 0;
			char quote = '\0';
			int start = 1;
			// Scans only between the outer brackets and never looks at the first or last
			// character.
			for (int i = 1; i < text.Length - 1; i++) {
				char chr = text [i];
				if (quote != '\0') {
					if (chr == '\\') {
						i++;
					} else if (chr == quote) {
						quote = '\0';
					}
				} else if (chr == '"' || chr == '\'') {
					quote = chr;
				} else if (chr == '[' || chr == '{') {
					depth++;
				} else if (chr == ']' || chr == '}') {
					depth--;
				} else if (chr == ',' && depth == 0) {
					this.AddItem (text.Substring (start, i - start));
					start = i + 1;
				}
			}
			string last = text.Substring (start, text.Length - 1 - start);
			// For [] or [ ] nothing is added, which leaves an empty list. After a comma the tail
			// is always added, so [1,] yields a number item and a null item.
			if (this._items.Count > 0 || last.Trim ().Length > 0) {
				this.AddItem (last);
			}
		}

		private void AddItem (string itemString)
		{
			JsonProperty item = new JsonProperty ();
			// Each item is parsed recursively, so nested arrays and objects become their own
			// JsonProperty or JsonObject.
			item.Parse (ref itemString);
			this._items.Add (item);
		}

		private static string Unescape (string text)
		{
			if (text.IndexOf ('\\') < 0) {
				return text;
			}
			StringBuilder sb = new StringBuilder ();
			for (int i = 0; i < text.Length; i++) {
				char chr = text [i];
				// A lone backslash at the end is kept as a literal character.
				if (chr != '\\' || i + 1 >= text.Length) {
					sb.Append (chr);
					continue;
				}
				chr = text [++i];
				switch (chr) {
				case 'b': sb.Append ('\b'); break;
				case 'f': sb.Append ('\f'); break;
				case 'n': sb.Append ('\n'); break;
				case 'r': sb.Append ('\r'); break;
				case 't': sb.Append ('\t'); break;
				case 'u':
					sb.Append ((char)int.Parse (text.Substring (i + 1, 4), NumberStyles.HexNumber));
					i += 4;
					break;
				// Any other escaped character, such as a quote or slash, is kept as the character
				// itself.
				default: sb.Append (chr); break;
				}
			}
			return sb.ToString ();
		}

		private static string Escape (string text)
		{
			StringBuilder sb = new StringBuilder ("\"");
			foreach (char chr in text) {
				switch (chr) {
				case '"': sb.Append ("\\\""); break;
				case '\\': sb.Append ("\\\\"); break;
				case '\n': sb.Append ("\\n"); break;
				case '\r': sb.Append ("\\r"); break;
				case '\t': sb.Append ("\\t"); break;
				default:
					if (chr < ' ') {
						sb.Append ("\\u").Append (((int)chr).ToString ("x4"));
					} else {
						sb.Append (chr);
					}
					break;
				}
			}
			return sb.Append ('"').ToString ();
		}

		public T GetValue<T> ()
		{
			object value;
			switch (this._type) {
			case JsonPropertyType.Object: value = this._object; break;
			case JsonPropertyType.Array: value = this._items; break;
			case JsonPropertyType.Number: value = double.Parse (this._value, CultureInfo.InvariantCulture); break;
			case JsonPropertyType.Bool: value = this._value == "true"; break;
			default: value = this._value; break;
			}
			// A Null property, or a container whose field is unset, gives default(T).
			if (value == null) {
				return default(T);
			}
			// Strings are read through Value, so a number keeps its original text and an object or
			// array comes back serialized.
			if (typeof(T) == typeof(string)) {
				return (T)(object)this.Value;
			}
			if (value is T) {
				return (T)value;
			}
			// Other targets go through Convert.ChangeType: GetValue<int> on 3.7 converts the
			// double 3.7 and gives 4.
			return (T)Convert.ChangeType (value, typeof(T), CultureInfo.InvariantCulture);
		}

		public override string ToString ()
		{
			return this.ToString (string.Empty);
		}

		public string ToString (string format)
		{
			switch (this._type) {
			case JsonPropertyType.Object:
				return this._object.ToString (format);
			case JsonPropertyType.Array:
				StringBuilder sb = new StringBuilder ("[");
				for (int i = 0; i < this._items.Count; i++) {
					if (i > 0) {
						sb.Append (",");
					}
					sb.Append (this._items [i].ToString (format));
				}
				return sb.Append ("]").ToString ();
			case JsonPropertyType.String:
				return Escape (this._value);
			case JsonPropertyType.Null:
				return "null";
			default:
				// Numbers and booleans are written back as their stored text.
				return this._value;
			}
		}
	}
}
