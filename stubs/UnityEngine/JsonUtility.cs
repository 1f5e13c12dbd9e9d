// Stand-in for the Unity engine: JsonUtility (public and [SerializeField] fields, lists, arrays, nested [Serializable] types, enums as ints).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		/// <summary>Turns a string value of a UnityEngine.Object-typed field into an object (prefab references); JsonUtility itself has none.</summary>
		internal delegate object ObjectResolver(string text, Type type);

		static readonly JsonDocumentOptions ParseOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		static readonly JsonSerializerOptions StringOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		const int MaxDepth = 10;

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			object obj = Cloning.CreateInstance(type);
			using (JsonDocument doc = JsonDocument.Parse(json, ParseOptions))
			{
				return ReadInto(doc.RootElement, obj, type, null, 0);
			}
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
			{
				return;
			}
			using (JsonDocument doc = JsonDocument.Parse(json, ParseOptions))
			{
				ReadInto(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType(), null, 0);
			}
		}

		internal static JsonDocument Parse(string json)
		{
			return JsonDocument.Parse(json, ParseOptions);
		}

		/// <summary>Sets the serialized fields of target from a JSON object; unknown keys are ignored, missing keys keep their value.</summary>
		internal static object ReadInto(JsonElement e, object target, Type type, ObjectResolver resolver, int depth)
		{
			if (e.ValueKind != JsonValueKind.Object)
			{
				return target;
			}
			foreach (FieldInfo f in Cloning.SerializedFields(type))
			{
				JsonElement v;
				if (!e.TryGetProperty(f.Name, out v))
				{
					continue;
				}
				f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target), resolver, depth + 1));
			}
			return target;
		}

		/// <summary>Converts a JSON value to the type; returns current when it cannot.</summary>
		internal static object ReadValue(JsonElement v, Type t, object current, ObjectResolver resolver, int depth)
		{
			try
			{
				return Convert(v, t, current, resolver, depth);
			}
			catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException || ex is ArgumentException)
			{
				return current;
			}
		}

		static object Convert(JsonElement v, Type t, object current, ObjectResolver resolver, int depth)
		{
			JsonValueKind kind = v.ValueKind;
			if (kind == JsonValueKind.Null)
			{
				return t.IsValueType ? current : null;
			}
			if (t == typeof(string))
			{
				return kind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			}
			if (t == typeof(bool))
			{
				if (kind == JsonValueKind.True || kind == JsonValueKind.False)
				{
					return v.GetBoolean();
				}
				if (kind == JsonValueKind.Number)
				{
					return v.GetDouble() != 0;
				}
				return bool.Parse(v.GetString());
			}
			if (t.IsEnum)
			{
				if (kind == JsonValueKind.Number)
				{
					return Enum.ToObject(t, v.GetInt64());
				}
				return Enum.Parse(t, v.GetString(), true);
			}
			if (t.IsPrimitive)
			{
				if (kind == JsonValueKind.String)
				{
					return System.Convert.ChangeType(double.Parse(v.GetString(), CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
				}
				if (kind == JsonValueKind.True || kind == JsonValueKind.False)
				{
					return System.Convert.ChangeType(v.GetBoolean() ? 1 : 0, t, CultureInfo.InvariantCulture);
				}
				long l;
				if (t != typeof(float) && t != typeof(double) && v.TryGetInt64(out l))
				{
					return System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
				}
				return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return kind == JsonValueKind.String && resolver != null ? resolver(v.GetString(), t) : current;
			}
			if (depth > MaxDepth)
			{
				return current;
			}
			if (t.IsArray)
			{
				if (kind != JsonValueKind.Array)
				{
					return current;
				}
				Type element = t.GetElementType();
				Array a = Array.CreateInstance(element, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray())
				{
					a.SetValue(ReadValue(item, element, Default(element), resolver, depth + 1), i++);
				}
				return a;
			}
			if (Cloning.IsListType(t))
			{
				if (kind != JsonValueKind.Array)
				{
					return current;
				}
				Type element = t.GetGenericArguments()[0];
				IList list = (IList)Cloning.CreateInstance(t);
				foreach (JsonElement item in v.EnumerateArray())
				{
					list.Add(ReadValue(item, element, Default(element), resolver, depth + 1));
				}
				return list;
			}
			if (!Cloning.IsSerializableType(t, false))
			{
				return current;
			}
			object target = current ?? Cloning.CreateInstance(t);
			// Unity's JsonUtility fills a serializable type only from a JSON object; filling its
			// serialized fields in order from the items of a JSON array is something this stub
			// adds.
			if (kind == JsonValueKind.Array)
			{
				// Positional form, e.g. a Vector3 as [x, y, z].
				int i = 0;
				JsonElement[] items = new List<JsonElement>(v.EnumerateArray()).ToArray();
				foreach (FieldInfo f in Cloning.SerializedFields(t))
				{
					if (i >= items.Length)
					{
						break;
					}
					f.SetValue(target, ReadValue(items[i++], f.FieldType, f.GetValue(target), resolver, depth + 1));
				}
				return target;
			}
			return ReadInto(v, target, t, resolver, depth);
		}

		static object Default(Type t)
		{
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj, obj.GetType(), prettyPrint, 0);
			return sb.ToString();
		}

		static void NewLine(StringBuilder sb, bool pretty, int indent)
		{
			if (pretty)
			{
				sb.Append('\n').Append(' ', indent * 4);
			}
		}

		static void WriteObject(StringBuilder sb, object obj, Type type, bool pretty, int indent)
		{
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in Cloning.SerializedFields(type))
			{
				if (typeof(Object).IsAssignableFrom(f.FieldType))
				{
					continue;
				}
				if (!first)
				{
					sb.Append(',');
				}
				first = false;
				NewLine(sb, pretty, indent + 1);
				sb.Append(JsonSerializer.Serialize(f.Name, StringOptions)).Append(pretty ? ": " : ":");
				WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, indent + 1);
			}
			if (!first)
			{
				NewLine(sb, pretty, indent);
			}
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object value, Type t, bool pretty, int indent)
		{
			if (t == typeof(string))
			{
				sb.Append(JsonSerializer.Serialize((string)value ?? "", StringOptions));
			}
			else if (t == typeof(bool))
			{
				sb.Append((bool)value ? "true" : "false");
			}
			else if (t.IsEnum)
			{
				sb.Append(System.Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else if (t == typeof(float) || t == typeof(double))
			{
				double d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (double.IsNaN(d) || double.IsInfinity(d))
				{
					d = 0;
				}
				sb.Append(t == typeof(float) ? ((float)d).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
			}
			else if (t.IsPrimitive)
			{
				sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else if (t.IsArray || Cloning.IsListType(t))
			{
				Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				if (value != null)
				{
					foreach (object item in (IEnumerable)value)
					{
						if (!first)
						{
							sb.Append(',');
						}
						first = false;
						NewLine(sb, pretty, indent + 1);
						WriteValue(sb, item, element, pretty, indent + 1);
					}
				}
				if (!first)
				{
					NewLine(sb, pretty, indent);
				}
				sb.Append(']');
			}
			else if (typeof(Object).IsAssignableFrom(t))
			{
				sb.Append("{\"instanceID\":").Append(value is Object ? ((Object)value).GetInstanceID() : 0).Append('}');
			}
			else if (indent > MaxDepth)
			{
				sb.Append("{}");
			}
			else
			{
				WriteObject(sb, value ?? Cloning.CreateInstance(t), t, pretty, indent);
			}
		}
	}
}
