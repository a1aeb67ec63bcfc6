// Stand-in for what Unity's scene/prefab loader puts into serialized fields (engine not rebuilt; scenes are not written):
// fills still-null serialized fields when a component is added, and copies fields when Instantiate clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Filling
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object)
                || typeof(Transform).IsAssignableFrom(t);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
        }

        /// <summary>Unity serializes the scripts' own classes, not the framework's or libraries' ones.</summary>
        static bool IsScriptAssembly(Type t)
        {
            string n = t.Assembly.GetName().Name;
            return !t.Assembly.GlobalAssemblyCache && n != "mscorlib" && !n.StartsWith("System") && n != "Newtonsoft.Json" && n != "LitJSON";
        }

        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && IsScriptAssembly(t)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>Fills the null serialized fields of target (a component of owner, or a plain class inside one).</summary>
        internal static void Fill(object target, GameObject owner, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.FieldType.IsValueType || f.GetValue(target) != null) continue;
                object v = Make(f.FieldType, f.Name, owner, depth);
                if (v != null) f.SetValue(target, v);
            }
        }

        static object Make(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // Null GameObject and component fields get a new child object here, and other
            // UnityEngine.Object fields get a fresh asset, unlike Unity, which leaves unassigned
            // object references as null.
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (depth >= EngineHost.FillDepth || (t != typeof(GameObject) && t.IsAbstract)) return null;
                var child = new GameObject(name);
                child.m_FillDepth = depth + 1;
                child.transform.SetParent(owner.transform, false);
                if (t == typeof(GameObject)) { child.m_Blank = true; return child; }
                if (typeof(Transform).IsAssignableFrom(t)) return child.transform;
                return child.AddComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
                var asset = (Object)Activator.CreateInstance(t, true);
                asset.name = name;
                return asset;
            }
            if (IsPlainSerializable(t) && depth < EngineHost.FillDepth)
            {
                object o = Activator.CreateInstance(t, true);
                Fill(o, owner, depth + 1);
                return o;
            }
            return null;
        }

        // ---------------- Instantiate ----------------

        /// <summary>Delegates are not serialized: a clone keeps none of the original's listeners.</summary>
        static bool IsDelegate(Type t) { return typeof(Delegate).IsAssignableFrom(t); }

        /// <summary>Copies the script's serialized fields onto its clone, as Unity's Instantiate does (other fields keep the
        /// clone's own initial values); references inside the cloned tree point to the clones.</summary>
        internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                if (!IsDelegate(f.FieldType)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            if (depth > 8) return v;
            var arr = v as Array;
            if (arr != null && arr.Rank == 1)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                if (IsDelegate(type.GetGenericArguments()[0])) return list;
                foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (IsPlainSerializable(type))
            {
                object o = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in SerializedFields(type))
                    if (!IsDelegate(f.FieldType)) f.SetValue(o, CopyValue(f.GetValue(v), map, depth + 1));
                return o;
            }
            // Types Unity does not serialize, such as Dictionary, come back as the same reference
            // here, so the clone shares the original's object; Unity leaves such a field at the
            // clone's own initial value.
            return v;
        }

        /// <summary>Instantiate of an asset (texture, clip...): a field-by-field copy.</summary>
        internal static Object CloneAsset(Object original)
        {
            var o = (Object)Activator.CreateInstance(original.GetType(), true);
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(o, f.GetValue(original));
            o.name = original.name + "(Clone)";
            return o;
        }
    }
}
