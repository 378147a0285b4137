/*
 * Runs each bound JavaScript method call and returns null instead of raising when the .NET method
 * throws.
 */
using System;
using CefSharp.ModelBinding;

namespace FTM.UI.Common.CEF
{
    class JavaScriptMethodInterceptor : IMethodInterceptor
    {
        public object Intercept(Func<object[], object> method, object[] parameters, string methodName)
        {
            try
            {
                return method(parameters);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
