/*
 * Maps .NET members to JavaScript names unchanged, so bound methods and returned properties and
 * fields keep their exact C# names and casing.
 */
using CefSharp.JavascriptBinding;
using System.Reflection;

namespace FTM.UI.Common.CEF
{
	public class CEFJSNameConverter : IJavascriptNameConverter
	{
        public string ConvertReturnedObjectPropertyAndFieldToNameJavascript(MemberInfo memberInfo)
        {
            return memberInfo.Name;
        }

        public string ConvertToJavascript(MemberInfo memberInfo)
        {
            return memberInfo.Name;
        }
    }
}
