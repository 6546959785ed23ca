// Stand-in for Unity's serializer: SerializeField, ISerializationCallbackReceiver, the defaults it gives new
// objects (null serialized strings, lists, arrays and [Serializable] class fields get values) and the field copy
// that Instantiate makes.
// Rules: fields declared in game or library scripts follow Unity's (public or [SerializeField], not
// [NonSerialized], not readonly, of a serializable type); fields declared in this engine stand-in stand for the
// engine's native state, so all of them are copied except [NonSerialized] ones and delegates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	internal static class Serializer
	{
		const int MaxDepth = 7;
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject) };
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static bool IsEngineBase(Type t) { return engineBases.Contains(t); }

		internal static object NewInstance(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// The fields the serializer keeps, from the most derived type up to the engine's base classes.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] cached;
			if (fieldCache.TryGetValue(type, out cached)) return cached;
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f)) fields.Add(f);
				}
			}
			cached = fields.ToArray();
			fieldCache[type] = cached;
			return cached;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsLiteral || f.IsNotSerialized || IsDelegate(f.FieldType)) return false;
			if (f.DeclaringType.Assembly == engine) return true;
			if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsDelegate(Type t)
		{
			if (t.IsArray) return IsDelegate(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsDelegate(t.GetGenericArguments()[0]);
			return typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			Type element = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
			if (element != null) return !element.IsArray && !IsList(element) && IsSerializableType(element);
			return IsCustom(t);
		}

		// A [Serializable] class or struct (for the engine's own types: any struct, [Serializable] classes such as
		// AnimationCurve or UnityEvent).
		static bool IsCustom(Type t)
		{
			if (t.IsAbstract || t.IsInterface || t.IsArray || t.IsPrimitive || t.IsEnum || t == typeof(string)) return false;
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Assembly == engine) return t.IsValueType || t.IsSerializable;
			return !t.IsGenericType && t.IsSerializable && t.Assembly != typeof(object).Assembly;
		}

		// What Unity's serializer does to a new script object: empty strings, lists and arrays, and instances of
		// [Serializable] classes, where the script left them null.
		internal static void ApplyDefaults(object obj, int depth)
		{
			if (depth > MaxDepth) return;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (f.DeclaringType.Assembly == engine) continue;
				Type ft = f.FieldType;
				object value = f.GetValue(obj);
				if (value == null)
				{
					if (ft == typeof(string)) value = "";
					else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
					else if (IsList(ft)) value = Activator.CreateInstance(ft);
					else if (IsCustom(ft) && depth < MaxDepth) value = NewInstance(ft);
					else continue;
					f.SetValue(obj, value);
				}
				if (IsCustom(ft) && ft.Assembly != engine)
				{
					ApplyDefaults(value, depth + 1);
					if (ft.IsValueType) f.SetValue(obj, value);
				}
			}
		}

		// Copies the serialized fields of src into dst; Object references found in map point at the copies.
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object copy;
				return map != null && map.TryGetValue(o, out copy) ? copy : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || depth > MaxDepth * 2) return value;
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array a = (Array)value;
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return c;
			}
			if (value is IList && t.IsGenericType)
			{
				IList c = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) c.Add(CopyValue(item, map, depth + 1));
				return c;
			}
			if (value is IDictionary && t.IsGenericType)
			{
				IDictionary c = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)value) c[e.Key] = CopyValue(e.Value, map, depth + 1);
				return c;
			}
			if (t.IsValueType && t.Assembly == engine) return value;
			if (IsCustom(t))
			{
				object c = NewInstance(t);
				CopyFields(value, c, map, depth + 1);
				return c;
			}
			return value;
		}

		// OnBeforeSerialize (self first) or OnAfterDeserialize (nested objects first) through a script object and the
		// [Serializable] objects its serialized fields hold.
		internal static void Callbacks(object obj, bool after, int depth)
		{
			if (obj == null || depth > MaxDepth) return;
			ISerializationCallbackReceiver receiver = obj as ISerializationCallbackReceiver;
			if (receiver != null && !after) Call(receiver, false);
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (f.FieldType.IsValueType) continue;
				object value = f.GetValue(obj);
				if (value is Object || value is string || value == null) continue;
				if (value is IList)
				{
					foreach (object item in (IList)value)
					{
						if (item != null && !(item is Object) && IsCustom(item.GetType())) Callbacks(item, after, depth + 1);
					}
				}
				else if (IsCustom(value.GetType()))
				{
					Callbacks(value, after, depth + 1);
				}
			}
			if (receiver != null && after) Call(receiver, true);
		}

		static void Call(ISerializationCallbackReceiver receiver, bool after)
		{
			try
			{
				if (after) receiver.OnAfterDeserialize();
				else receiver.OnBeforeSerialize();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		// The callbacks for every script of a hierarchy.
		internal static void HierarchyCallbacks(GameObject root, bool after)
		{
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				Callbacks(mb, after, 0);
			}
		}
	}
}
