// Stand-in for Unity's JsonUtility and ScriptableObject: JSON over the fields that Unity serializes; asset references are written as Resources paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			// The stub only builds the object and fills its serialized fields: it does not call
			// Awake or OnEnable, which Unity's CreateInstance calls on the new instance.
			ScriptableObject so = (ScriptableObject)JsonUtility.NewInstance(type);
			JsonUtility.FillDefaults(so, 0);
			return so;
		}
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj);
			if (!prettyPrint) return sb.ToString();
			using (JsonDocument doc = JsonDocument.Parse(sb.ToString()))
				return JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { WriteIndented = true });
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Any type is built here, including a ScriptableObject or MonoBehaviour, using its
			// parameterless constructor or else an uninitialized object. Unity's FromJson throws
			// an ArgumentException for those types and leaves them to FromJsonOverwrite.
			object obj = NewInstance(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				ReadFields(doc.RootElement, objectToOverwrite);
			if (objectToOverwrite is Object) FillDefaults(objectToOverwrite, 0);
		}

		internal static object NewInstance(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// Serialized arrays, lists, strings and plain classes are never null after Unity deserializes an object; the same here.
		internal static void FillDefaults(object obj, int depth)
		{
			// Nested classes are filled only down to depth 7 here, which is 8 levels counting the
			// top object, while Unity's serializer goes down to its depth limit of 10.
			if (depth > 7) return;
			foreach (FieldInfo f in Object.SerializedFields(obj.GetType()))
			{
				if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
				Type t = f.FieldType;
				object v = f.GetValue(obj);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (typeof(Object).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) continue;
					else v = NewInstance(t);
					f.SetValue(obj, v);
				}
				if (!t.IsPrimitive && !t.IsEnum && !(v is string) && !(v is Object) && !(v is IEnumerable) && t.Assembly != typeof(Object).Assembly)
				{
					FillDefaults(v, depth + 1);
					if (t.IsValueType) f.SetValue(obj, v);
				}
			}
		}

		static void ReadFields(JsonElement e, object target)
		{
			if (e.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in Object.SerializedFields(target.GetType()))
				if (e.TryGetProperty(f.Name, out JsonElement v))
					f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
		}

		static object Read(JsonElement e, Type type, object existing)
		{
			if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type))
				return e.ValueKind == JsonValueKind.String && e.GetString() != "" ? Resources.Load(e.GetString(), type) : null;
			if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (type.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
			if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				if (e.ValueKind == JsonValueKind.Array)
					foreach (JsonElement item in e.EnumerateArray()) items.Add(Read(item, et, null));
				if (!type.IsArray) return items;
				Array array = Array.CreateInstance(et, items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			object obj = existing != null && !type.IsValueType ? existing : (existing ?? NewInstance(type));
			ReadFields(e, obj);
			return obj;
		}

		static void WriteObject(StringBuilder sb, object obj)
		{
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in Object.SerializedFields(obj.GetType()))
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, f.Name);
				sb.Append(':');
				WriteValue(sb, f.GetValue(obj), f.FieldType);
			}
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object v, Type type)
		{
			if (v is Object asset) WriteString(sb, Resources.PathOf(asset) ?? "");
			else if (typeof(Object).IsAssignableFrom(type)) sb.Append("\"\"");
			else if (v == null) sb.Append(type == typeof(string) ? "\"\"" : type.IsArray || typeof(IList).IsAssignableFrom(type) ? "[]" : "{}");
			else if (v is string s) WriteString(sb, s);
			else if (v is bool b) sb.Append(b ? "true" : "false");
			else if (v is Enum) sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture));
			else if (v is float fl) sb.Append(fl.ToString("R", CultureInfo.InvariantCulture));
			else if (v is double d) sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
			else if (type.IsPrimitive) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
			else if (v is IList list)
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				sb.Append('[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) sb.Append(',');
					WriteValue(sb, list[i], et);
				}
				sb.Append(']');
			}
			else WriteObject(sb, v);
		}

		static void WriteString(StringBuilder sb, string s) { sb.Append(JsonSerializer.Serialize(s)); }
	}
}
