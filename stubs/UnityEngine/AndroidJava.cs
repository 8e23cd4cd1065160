// Stand-in for Unity's JNI bridge (AndroidJavaObject, AndroidJavaClass) over .NET objects named as the Java ones.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly object target;

        /// <summary>
        /// Wraps a .NET object, whereas Unity's public constructor takes a Java class name and
        /// creates that Java object.
        /// </summary>
        internal AndroidJavaObject(object target)
        {
            this.target = target;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(target.GetType(), target, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(target.GetType(), target, methodName, args));
        }

        internal static object Invoke(Type type, object instance, string methodName, object[] args)
        {
            args = args ?? new object[0];
            var unwrapped = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                unwrapped[i] = args[i] is AndroidJavaObject j ? j.target : args[i];
            }
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            // Takes the first public method whose name and runtime argument types fit, instead of
            // building a JNI signature as Unity does.
            foreach (var m in type.GetMethods(flags))
            {
                if (m.Name == methodName && Accepts(m.GetParameters(), unwrapped))
                {
                    return m.Invoke(instance, unwrapped);
                }
            }
            // Unity throws AndroidJavaException here instead.
            throw new MissingMethodException("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
        }

        static bool Accepts(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                var t = ps[i].ParameterType;
                if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        internal static T Wrap<T>(object result)
        {
            if (result == null)
            {
                return default;
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(result);
            }
            return result is T t ? t : (T)Convert.ChangeType(result, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly Type type;

        public AndroidJavaClass(string className) : base(null)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(className);
                if (type != null)
                {
                    return;
                }
            }
            // Unity throws AndroidJavaException for an unknown class instead.
            throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(type, null, methodName, args));
        }
    }
}
