// Stand-in for Unity's message calls (Awake, Update, OnTriggerEnter, SendMessage, ...), written for this project:
// headless, not Unity. A message is a method of that name, of any access, found by reflection as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> Cache = new Dictionary<(Type, string, int), MethodInfo>();

        private static MethodInfo Find(Type type, string name, int argCount)
        {
            if (Cache.TryGetValue((type, name, argCount), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
            Cache[(type, name, argCount)] = found;
            return found;
        }

        /// <summary>Calls the message on the behaviour if it has it; an exception is logged, as Unity logs it, and play goes on.</summary>
        public static bool Send(Behaviour target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name, args.Length);
            if (method == null) return false;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs the thrown exception itself; this stub logs its type, message and
                // stack trace as an error.
                Debug.LogError($"{e.InnerException.GetType().Name}: {e.InnerException.Message} ({target.GetType().Name}.{name})\n{e.InnerException.StackTrace}");
            }
            return true;
        }
    }
}
