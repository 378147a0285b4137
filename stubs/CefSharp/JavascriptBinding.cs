// Stand-in for CefSharp's script binding (see README.md), with no script engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CefSharp.JavascriptBinding;
using CefSharp.ModelBinding;

namespace CefSharp.JavascriptBinding
{
    public interface IJavascriptNameConverter
    {
        string ConvertToJavascript(MemberInfo memberInfo);
        string ConvertReturnedObjectPropertyAndFieldToNameJavascript(MemberInfo memberInfo);
    }
}

namespace CefSharp.ModelBinding
{
    public interface IMethodInterceptor
    {
        object Intercept(Func<object[], object> method, object[] parameters, string methodName);
    }
}

namespace CefSharp
{
    public class BindingOptions
    {
        public IMethodInterceptor MethodInterceptor { get; set; }
    }

    public class JavascriptObjectRepository
    {
        readonly Dictionary<string, (object Target, BindingOptions Options)> _objects = new();

        public IJavascriptNameConverter NameConverter { get; set; }

        /// <summary>
        /// isAsync is ignored, so results come back directly rather than as promises. Registering a
        /// name twice replaces the object here, where CefSharp throws.
        /// </summary>
        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            _objects[name] = (objectToBind, options);
        }

        /// <summary>
        /// Stands for the page's script calling name.method(args).
        /// </summary>
        public object CallFromScript(string name, string method, params object[] args)
        {
            var (target, options) = _objects[name];
            var bound = target.GetType().GetMethods().FirstOrDefault(m => ScriptName(m, false) == method) ?? throw new MissingMethodException(name, method);
            Func<object[], object> call = parameters => bound.Invoke(target, BindingFlags.DoNotWrapExceptions, null, parameters, null);
            var result = options?.MethodInterceptor == null ? call(args) : options.MethodInterceptor.Intercept(call, args, bound.Name);
            if (result == null || result is string || result.GetType().IsPrimitive)
            {
                return result;
            }
            return result.GetType().GetProperties().ToDictionary(property => ScriptName(property, true), property => property.GetValue(result));
        }

        // Without a converter, script sees camelCase names, as in CEF.
        string ScriptName(MemberInfo member, bool returned)
        {
            if (NameConverter == null)
            {
                return char.ToLowerInvariant(member.Name[0]) + member.Name.Substring(1);
            }
            return returned ? NameConverter.ConvertReturnedObjectPropertyAndFieldToNameJavascript(member) : NameConverter.ConvertToJavascript(member);
        }
    }
}
