// Stand-in for the Unity engine: JsonUtility, writing what Unity serializes (public and [SerializeField]
// fields, nested [Serializable] values, lists and arrays; engine objects as their instance id).
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine {
  public static class JsonUtility {
    public static string ToJson(object obj) {
      if (obj == null) return "";
      using (var ms = new MemoryStream()) {
        using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) writeObject(w, obj, 0);
        return Encoding.UTF8.GetString(ms.ToArray());
      }
    }

    static void writeObject(Utf8JsonWriter w, object obj, int depth) {
      w.WriteStartObject();
      for (var t = obj.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
           && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
              && serializable(f.FieldType)) {
            w.WritePropertyName(f.Name);
            writeValue(w, f.GetValue(obj), f.FieldType, depth + 1);
          }
      w.WriteEndObject();
    }

    static bool serializable(Type t) =>
      t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
      || t.IsArray && t.GetArrayRank() == 1 && serializable(t.GetElementType())
      || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) && serializable(t.GetGenericArguments()[0])
      || !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
         && (t.IsValueType || !t.IsAbstract);

    static void writeValue(Utf8JsonWriter w, object v, Type type, int depth) {
      switch (v) {
        case string s: w.WriteStringValue(s); return;
        case bool b: w.WriteBooleanValue(b); return;
        case float f: w.WriteNumberValue(f); return;
        case double d: w.WriteNumberValue(d); return;
        case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); return;
        case char c: w.WriteNumberValue(c); return;
        case Object o:
          w.WriteStartObject(); w.WriteNumber("instanceID", o ? o.GetInstanceID() : 0); w.WriteEndObject();
          return;
        case IList list when !type.IsPrimitive:
          w.WriteStartArray();
          foreach (var x in list) writeValue(w, x, x?.GetType() ?? typeof(object), depth);
          w.WriteEndArray();
          return;
      }
      // A null field of a serializable class is written as an empty object here, where Unity
      // writes a default instance with all its fields.
      if (v == null) {
        if (type == typeof(string)) w.WriteStringValue("");
        else if (typeof(Object).IsAssignableFrom(type)) { w.WriteStartObject(); w.WriteNumber("instanceID", 0); w.WriteEndObject(); }
        else if (typeof(IList).IsAssignableFrom(type)) { w.WriteStartArray(); w.WriteEndArray(); }
        else { w.WriteStartObject(); w.WriteEndObject(); }
        return;
      }
      if (type.IsPrimitive) { w.WriteNumberValue(Convert.ToDecimal(v)); return; }
      if (depth > 10) { w.WriteStartObject(); w.WriteEndObject(); return; }
      writeObject(w, v, depth);
    }
  }
}
