/*
 * Packs several strings into one '|'-delimited string and unpacks them again. CreateParamString
 * writes each value as the Base64 of its UTF-8 bytes, or as a marker token for null or empty.
 * ParseParamString maps each token back. Both methods share the markers and the separator, so a
 * change to one must be matched in the other.
 */
using System;
using System.Text;
using UnityEngine;

namespace Octopus.Common
{
    public static class PlatformUtils
    {
        #region Markers
        /// <summary>
        /// Both markers use parentheses, which are outside the Base64 alphabet, so a marker can
        /// never be mistaken for an encoded value.
        /// </summary>
        private const string MarkNull = "(n)";
        private const string MarkEmpty = "(z)";
        private static readonly char[] ParamStringSeparators = new[]{ '|' };
        #endregion

        #region 参数

        /// <summary>
        /// 建立字符串参数
        /// 每个参数写成base64
        /// 用| 隔开
        /// </summary>
        public static string CreateParamString(params string[] args)
        {
            // No arguments give an empty string, which ParseParamString turns back into an empty
            // array.
            if (args.Length == 0)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < args.Length; i++)
            {
                string str = args[i];
                if (str == null)
                {
                    builder.Append(MarkNull);
                }
                else if (str.Length == 0)
                {
                    builder.Append(MarkEmpty);
                }
                else
                {
                    // Base64 output never contains '|', so a separator only appears between
                    // tokens; for example ("a", null, "") becomes "YQ==|(n)|(z)".
                    string base64String = Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
                    builder.Append(base64String);
                }
                // 是否到末尾
                if (i + 1 < args.Length)
                {
                    builder.Append('|');
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// 解析字符串参数
        /// 默认| 分割
        /// 是Base64用 | 隔开
        /// </summary>
        public static string[] ParseParamString(string paramString)
        {
            if (string.IsNullOrEmpty(paramString))
            {
                return new string[0];
            }
            // CreateParamString never emits an empty token, so dropping empty entries removes
            // nothing from its output. A token that is neither a marker nor valid Base64 makes
            // FromBase64String throw a FormatException.
            string[] values = paramString.Split(ParamStringSeparators, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < values.Length; i++)
            {
                string token = values[i];
                if (token == MarkNull)
                {
                    values[i] = null;
                }
                else if (token == MarkEmpty)
                {
                    values[i] = string.Empty;
                }
                else
                {
                    values[i] = Encoding.UTF8.GetString(Convert.FromBase64String(token));
                }
            }
            return values;
        }
        #endregion
    }
}
