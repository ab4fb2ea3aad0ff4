// Stand-in for RagePluginHook and the game: native calls are recorded and answered by the handler
// the caller registers for that native, or by the default of the type asked for.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Rage.Native {
    public class NativeCall {
        public string Name { get; }
        public object[] Arguments { get; }
        public NativeCall(string name, object[] arguments) { Name = name; Arguments = arguments; }
        public override string ToString() => Name + "(" + string.Join(", ", Arguments.Select(a => a is NativePointer ? "&" : a)) + ")";
    }

    /// <summary>
    /// In RagePluginHook each of these calls runs the game's native. Here nothing runs: a result is
    /// only what a registered handler returns, converted to the type asked for.
    /// </summary>
    public static class NativeFunction {
        /// <summary>Every call in order; a call by hash is named "0x" and the hash in hex.</summary>
        public static List<NativeCall> Calls { get; } = new List<NativeCall>();
        public static Dictionary<string, Func<object[], object>> Handlers { get; } = new Dictionary<string, Func<object[], object>>();
        public static dynamic Natives { get; } = new NativeInvoker();

        public static void Reset() { Calls.Clear(); Handlers.Clear(); }

        public static T CallByHash<T>(ulong hash, params NativeArgument[] arguments) {
            return (T)CallByHash(hash, typeof(T), arguments);
        }

        public static object CallByHash(ulong hash, Type returnType, params NativeArgument[] arguments) {
            return Call("0x" + hash.ToString("X16"), returnType, arguments.Select(a => a.Value).ToArray());
        }

        internal static object Call(string name, Type returnType, object[] arguments) {
            Calls.Add(new NativeCall(name, arguments));
            object result = Handlers.TryGetValue(name, out var handler) ? handler(arguments) : null;
            if (returnType == null || returnType == typeof(void)) return null;
            if (result == null) return returnType.IsValueType ? Activator.CreateInstance(returnType) : null;
            return returnType.IsInstanceOfType(result) ? result : Convert.ChangeType(result, returnType);
        }

        private class NativeInvoker : DynamicObject {
            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result) {
                var typeArguments = (IList<Type>)binder.GetType()
                    .GetInterface("Microsoft.CSharp.RuntimeBinder.ICSharpInvokeOrInvokeMemberBinder")
                    ?.GetProperty("TypeArguments")?.GetValue(binder);
                result = Call(binder.Name, typeArguments?.FirstOrDefault(), args);
                return true;
            }
        }
    }

    /// <summary>
    /// Only Vehicle, float and uint convert implicitly here, while RagePluginHook's NativeArgument
    /// accepts many more types, such as int, bool and string.
    /// </summary>
    public class NativeArgument {
        public object Value { get; }
        private NativeArgument(object value) { Value = value; }
        public static implicit operator NativeArgument(Vehicle value) => new NativeArgument(value);
        public static implicit operator NativeArgument(float value) => new NativeArgument(value);
        public static implicit operator NativeArgument(uint value) => new NativeArgument(value);
    }

    public class NativePointer {
        private object value;
        /// <summary>Where a handler writes what the native puts behind the pointer.</summary>
        public void SetValue(object newValue) { value = newValue; }
        public T GetValue<T>() => value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
    }
}
