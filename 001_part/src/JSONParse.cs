/*
 * A hand-written recursive-descent reader keeps the whole text and a cursor, pos, that every
 * private reader method moves past what it consumed. Parse builds one parser per call, reads a
 * single value and accepts it only if nothing but whitespace follows. Reading past the end or
 * hitting a bad token throws, and Parse turns that into a logged error. The writer recurses over
 * values and tests string and IDictionary before IEnumerable, because both are also enumerable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Text;

// JSON for the save records, story and message texts. Parse reads it: objects become Hashtables,
// arrays UnityScript.Lang.Arrays, integral numbers ints (longs when larger), other numbers doubles;
// null for empty or malformed text. ToJSON writes them back.
public class JSONParse
{
	private string text;
	private int pos;

	public static object Parse(object json)
	{
		// Empty or whitespace-only input returns null without logging an error.
		if (json == null || json.ToString().Trim() == string.Empty) return null;
		JSONParse parser = new JSONParse();
		parser.text = json.ToString();
		try {
			object result = parser.ParseValue();
			parser.SkipSpace();
			// Trailing text fails this check: for "1 2", pos stops at 2, not at the length 3.
			if (parser.pos == parser.text.Length) return result;
		} catch (Exception) {
		}
		Debug.LogError("JSONParse: malformed text at " + parser.pos);
		return null;
	}

	/// <summary>
	/// U+FEFF, a byte order mark, is skipped wherever whitespace is allowed.
	/// </summary>
	private void SkipSpace()
	{
		while (pos < text.Length && (char.IsWhiteSpace(text[pos]) || text[pos] == '\uFEFF')) pos++;
	}

	private void Expect(char c)
	{
		SkipSpace();
		if (text[pos] != c) throw new FormatException();
		pos++;
	}

	private object ParseValue()
	{
		SkipSpace();
		char c = text[pos];
		if (c == '{') {
			Hashtable table = new Hashtable();
			pos++;
			SkipSpace();
			if (text[pos] == '}') { pos++; return table; }
			do {
				SkipSpace();
				string key = ParseString();
				Expect(':');
				// With duplicate keys, the later value overwrites the earlier one.
				table[key] = ParseValue();
				SkipSpace();
			} while (text[pos++] == ',');
			// The loop condition consumes the character after each member, and anything but a
			// comma ends the loop. That character must be the closing brace, so "{"a":1;}" throws
			// here.
			if (text[pos - 1] != '}') throw new FormatException();
			return table;
		}
		if (c == '[') {
			UnityScript.Lang.Array array = new UnityScript.Lang.Array();
			pos++;
			SkipSpace();
			if (text[pos] == ']') { pos++; return array; }
			do {
				array.Push(ParseValue());
				SkipSpace();
			} while (text[pos++] == ',');
			if (text[pos - 1] != ']') throw new FormatException();
			return array;
		}
		if (c == '"') return ParseString();
		if (Word("true")) return true;
		if (Word("false")) return false;
		if (Word("null")) return null;
		// Number characters are scanned loosely, so "1.2.3" or a stray letter (which gives an
		// empty string) makes double.Parse throw.
		int start = pos;
		while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0) pos++;
		string number = text.Substring(start, pos - start);
		int i;
		long l;
		// "42" gives an int, "3000000000" is too big for int and gives a long, and "1.5" or "1e3"
		// give a double.
		if (int.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i)) return i;
		if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
		return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	private bool Word(string word)
	{
		if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0) return false;
		pos += word.Length;
		return true;
	}

	private string ParseString()
	{
		if (text[pos] != '"') throw new FormatException();
		StringBuilder sb = new StringBuilder();
		for (pos++; text[pos] != '"'; pos++) {
			char c = text[pos];
			if (c != '\\') { sb.Append(c); continue; }
			// The default case keeps a quote, a backslash, a slash or any unknown escape letter as
			// itself.
			c = text[++pos];
			switch (c) {
			case 'b': sb.Append('\b'); break;
			case 'f': sb.Append('\f'); break;
			case 'n': sb.Append('\n'); break;
			case 'r': sb.Append('\r'); break;
			case 't': sb.Append('\t'); break;
			case 'u':
				sb.Append((char)int.Parse(text.Substring(pos + 1, 4), NumberStyles.HexNumber));
				// This leaves pos on the last hex digit, and the loop's pos++ then steps past it.
				pos += 4;
				break;
			default: sb.Append(c); break;
			}
		}
		// Steps past the closing quote.
		pos++;
		return sb.ToString();
	}

	public static string ToJSON(object value)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, value);
		return sb.ToString();
	}

	private static void Write(StringBuilder sb, object value)
	{
		if (value == null) {
			sb.Append("null");
		} else if (value is string) {
			sb.Append('"');
			foreach (char c in (string)value) {
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c == '\n') sb.Append("\\n");
				else if (c == '\r') sb.Append("\\r");
				else if (c == '\t') sb.Append("\\t");
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		} else if (value is bool) {
			sb.Append((bool)value ? "true" : "false");
		} else if (value is IDictionary) {
			sb.Append('{');
			string separator = string.Empty;
			foreach (DictionaryEntry entry in (IDictionary)value) {
				sb.Append(separator);
				// Keys are written as their ToString text, so a key 5 reads back as the string
				// "5".
				Write(sb, entry.Key.ToString());
				sb.Append(':');
				Write(sb, entry.Value);
				separator = ",";
			}
			sb.Append('}');
		} else if (value is IEnumerable) {
			sb.Append('[');
			string separator = string.Empty;
			foreach (object item in (IEnumerable)value) {
				sb.Append(separator);
				Write(sb, item);
				separator = ",";
			}
			sb.Append(']');
		} else if (value is float) {
			// An integral float such as 2f is written as "2", so Parse reads it back as an int.
			sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		} else if (value is double) {
			sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
		} else if (value.GetType().IsPrimitive && !(value is char)) {
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		} else {
			Write(sb, value.ToString());
		}
	}
}
