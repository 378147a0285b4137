// Stand-in for CefSharp's script binding (see README.md).
using System;
using System.Reflection;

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
