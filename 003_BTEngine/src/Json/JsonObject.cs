/*
 * Stores JSON object properties in a case-insensitive dictionary that is created on the first set.
 * The string constructor scans the text between the outer braces one character at a time, tracking
 * quotes and nested brackets. It splits keys at top-level colons and values at top-level commas,
 * passing each value text to JsonProperty.Parse. ToString writes the properties back out as
 * "{...}".
 */
using System.Collections.Generic;
using System;
using System.Text;

namespace Json
{


	public class JsonObject
	{

		private Dictionary<string, JsonProperty> _property;

		public JsonObject ()
		{
			this._property = null;
		}

		public JsonObject (string jsonString)
		{
			this.Parse(ref jsonString);
		}

		public JsonObject(SetProperties callback)
		{
			if(callback != null)
			{
				callback(this);
			}
		}

		private void Parse (ref string jsonString)
		{
			jsonString = jsonString.Trim ();
			int len = jsonString.Length;
			if (string.IsNullOrEmpty (jsonString) || jsonString.Substring (0, 1) != "{" || jsonString.Substring (jsonString.Length - 1, 1) != "}") {
				throw new ArgumentException ("传入文本不符合Json格式!" + jsonString);
			}
			// quoteStack holds the opening quote of a key being read; toSkipStack holds the
			// closing bracket expected for each nested array or object, so inner commas and colons
			// stay in the value text.
			Stack<Char> quoteStack = new Stack<Char> ();
			Stack<Char> toSkipStack = new Stack<Char> ();
			StringBuilder builder = new StringBuilder ();
			Char chr;
			bool isReadingValueItem = false;
			bool isPropertyValue = false;
			JsonProperty property = null;
			//跳过json字符串两侧的大括号
			bool isQuote = false; // 双引号标识 JSON实际只支持双引号标识，全文只需记录一个引号标识即可
			// Runs from index 1 to len-2, skipping the outer braces.
			for (int i = 1; i <= len - 2; i++) {
				chr = jsonString [i];
				// Inside a string, a backslash and the character after it are copied together, so
				// an escaped quote does not toggle isQuote.
				if (isQuote && chr == '\\') {
					builder.Append (chr).Append (jsonString [++i]);
					continue;
				}
				//双引号中的空格进行特殊化处理
				if (chr == ' ' && !isQuote && quoteStack.Count == 0) {
					continue;
				}
				if (chr == '\'' || chr == '"' ) {
					//如果没有任何字符开始,而设置了开启标识，开始计数
					if (!isReadingValueItem && quoteStack.Count == 0 && !isPropertyValue) {
						builder.Length = 0;
						quoteStack.Push (chr);
						continue;
					}

				}
				if (chr == '\'' || chr == '"' ) {
					//如果有字符开始，开启标识为可用,终止计算，进入下个字符串
					if (!isReadingValueItem && quoteStack.Count > 0 && quoteStack.Peek () == chr && !isPropertyValue) {
						quoteStack.Pop ();
						continue;
					}

				}
				if (chr == '[' || chr == '{') {
					if (quoteStack.Count == 0 && !isQuote) {
						toSkipStack.Push (chr == '[' ? ']' : '}');
						builder.Append (chr);
						continue;
					}
				}
				if (chr == ']' || chr == '}') {
					if (quoteStack.Count == 0 && !isQuote && toSkipStack.Count > 0 && toSkipStack.Peek () == chr) {
						toSkipStack.Pop ();
						builder.Append (chr);
						continue;
					}
				}
				// At a top-level colon, builder holds the key name; the property is registered now
				// and filled in when its value ends.
				if (chr == ':' && quoteStack.Count == 0 && toSkipStack.Count == 0 && !isPropertyValue) {
					property = new JsonProperty ();
					this [builder.ToString ()] = property;
					isPropertyValue = true;
					builder.Length = 0;
				} else if (chr == ',' && quoteStack.Count == 0 && !isQuote && toSkipStack.Count == 0) {
					if (property != null) {
						string tmp = builder.ToString ();
						property.Parse (ref tmp);
					}
					isPropertyValue = false;
					builder.Length = 0;
				} else {
					//双引号标识切换
					if (chr == '\"') {
						isQuote = !isQuote;
					}
					builder.Append (chr);
				}
			}
			// The last value has no trailing comma, so it is parsed here. Example: in
			// {"a":1,"b":2}, the text 2 is parsed after the loop.
			if (builder.Length > 0 && property != null && property.Type == JsonPropertyType.Null) {
				string tmp = builder.ToString ();
				property.Parse (ref tmp);
			}
		}

		public JsonProperty this [string PropertyName] {
			get {
				JsonProperty result = null;
				// Returns null for an unknown name or when no property has been set.
				if (this._property != null && this._property.ContainsKey (PropertyName)) {
					result = this._property [PropertyName];
				}
				return result;
			}
			set {
				if (this._property == null) {
					// OrdinalIgnoreCase makes "Name" and "name" the same key.
					this._property = new Dictionary<string, JsonProperty> (StringComparer.OrdinalIgnoreCase);
				}
				if (this._property.ContainsKey (PropertyName)) {
					this._property [PropertyName] = value;
				} else {
					this._property.Add (PropertyName, value);
				}
			}
		}

		public virtual T Properties<T>(string PropertyName) where T : class
		{
			JsonProperty prop = this[PropertyName];
			if (prop != null) {
				return prop.GetValue<T>();
			}
			return (T)null;
		}

		public string[] GetPropertyNames ()
		{
			// Returns null both before any property is set and when every property has been
			// removed.
			if (this._property == null) {
				return null;
			}
			string[] keys = null;
			if (this._property.Count > 0) {
				keys = new string[this._property.Count];
				this._property.Keys.CopyTo (keys, 0);
			}
			return keys;
		}

		public JsonProperty RemoveProperty (string PropertyName)
		{
			if (this._property != null && this._property.ContainsKey (PropertyName)) {
				JsonProperty tmp = this._property [PropertyName];
				this._property.Remove (PropertyName);
				return tmp;
			}
			return null;
		}

		public bool IsNull ()
		{
			// True only if no property was ever set; after every property is removed it stays
			// false, and ToString still gives "{}".
			return this._property == null;
		}

		public override string ToString ()
		{
			return this.ToString (string.Empty);
		}

		public virtual string ToString (string format)
		{
			if (this.IsNull ()) {
				return "{}";
			}
			StringBuilder sb = new StringBuilder ();
			foreach (var key in this._property.Keys) {
				// Each entry is preceded by a comma, and the first comma is removed afterwards.
				// Example: two keys give {"a": 1,"b": 2}.
				sb.Append (",");
				sb.Append ("\"").Append (key).Append ("\"").Append (": ");
				sb.Append (this._property [key].ToString (format));
			}
			if (this._property.Count > 0) {
				sb.Remove (0, 1);
			}
			sb.Insert (0, "{");
			sb.Append ("}");
			return sb.ToString ();
		}
	}
}
