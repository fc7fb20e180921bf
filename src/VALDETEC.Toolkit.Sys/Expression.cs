/*
 * Replaces each {Name} token with the value of the same-named public property of the current
 * UserInfo. A global variable and a logged-in user are both required, and an unknown name throws
 * ToolkitException.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 以当前用户信息计算的表达式
    /// </summary>
    public static class Expression
    {
        /// <summary>
        /// Only word characters form a token, so "{a-b}" is left unchanged.
        /// </summary>
        private static readonly Regex fRegex = new Regex(@"\{(\w+)\}");

        /// <summary>
        /// 将表达式中的{Name}替换为当前用户的同名属性值
        /// </summary>
        public static string Execute(string expression)
        {
            TkDebug.ThrowIfNoGlobalVariable();
            object user = AbstractGlobalVariable.Current.UserInfo;
            TkDebug.AssertNotNull(user, "当前没有登录的用户", null);
            return fRegex.Replace(expression, match =>
            {
                string name = match.Groups[1].Value;
                PropertyInfo property = user.GetType().GetProperty(name);
                TkDebug.AssertNotNull(property, string.Format(ObjectUtil.SysCulture, "用户信息中没有属性{0}", name), user);
                return ObjectUtil.GetValue(property, user).Value();
            });
        }
    }
}
