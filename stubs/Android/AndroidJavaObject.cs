// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass (engine not rebuilt): only the members the game calls.
// Each Java class the game names is a C# stand-in marked [JavaClass("java.class.Name")]; its methods keep the
// Java names and are called by reflection, instance or static. Stand-ins answer the game as the native side
// does, through GameObject.SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string name;

        public JavaClassAttribute(string name)
        {
            this.name = name;
        }
    }

    public partial class AndroidJavaObject : IDisposable
    {
        private static Dictionary<string, Type> javaClasses;

        protected Type type;
        protected object target;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            target = Activator.CreateInstance(type, args);
        }

        protected AndroidJavaObject(Type type, object target)
        {
            this.type = type;
            this.target = target;
        }

        protected static Type FindClass(string className)
        {
            if (javaClasses == null)
            {
                javaClasses = typeof(AndroidJavaObject).Assembly.GetTypes()
                    .Where(t => t.GetCustomAttributes(typeof(JavaClassAttribute), false).Length > 0)
                    .ToDictionary(t => ((JavaClassAttribute)t.GetCustomAttributes(typeof(JavaClassAttribute), false)[0]).name);
            }
            Type found;
            if (!javaClasses.TryGetValue(className, out found))
            {
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            }
            return found;
        }

        private object Invoke(bool isStatic, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            // Picks the first public method with that name and argument count, ignoring argument
            // types; Unity instead matches the Java method by a signature built from the
            // arguments' types.
            MethodInfo method = type.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                throw new Exception("java.lang.NoSuchMethodError: " + type.Name + "." + methodName);
            }
            return method.Invoke(isStatic ? null : target, args);
        }

        private static T Result<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
            }
            return (T)value;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(false, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>(Invoke(false, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(true, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Result<T>(Invoke(true, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null));
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity's AndroidJavaObject.Dispose releases the Java
        /// reference the object holds.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// What the native side does to answer: UnitySendMessage(gameObject, method, message).
        /// </summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject go = GameObject.Find(gameObjectName);
            if (go != null)
            {
                go.SendMessage(methodName, message);
            }
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }
}
