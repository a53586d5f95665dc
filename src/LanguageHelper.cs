/*
 * Loads a translation table once, when the single shared instance is created, from a text file
 * named after the current UI language in the Language folder under the application base directory.
 * Lookups return the stored translation or the text unchanged, and the control walk applies that
 * lookup to a control and every descendant.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Hmi.BaseTool
{
    /// <summary>
    /// 多语言：按当前界面语言从 Language\&lt;两字母语言名&gt;.txt 读取"原文=译文"
    /// </summary>
    public class LanguageHelper
    {
        /// <summary>唯一实例</summary>
        public static readonly LanguageHelper Ins = new LanguageHelper();

        /// <summary>
        /// Keys are matched exactly and case-sensitively; if a key appears on several lines, the
        /// last line wins.
        /// </summary>
        readonly Dictionary<string, string> table = new Dictionary<string, string>();

        LanguageHelper()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".txt");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int index = line.IndexOf('=');
                    // Lines are split at the first '=', so "a=b=c" maps "a" to "b=c"; lines with
                    // no '=' or starting with '=' are skipped.
                    if (index > 0)
                    {
                        table[line.Substring(0, index)] = line.Substring(index + 1);
                    }
                }
            }
        }

        /// <summary>
        /// 取文本在当前语言中的译文，没有则返回原文
        /// </summary>
        public string GetValueFromText(string text)
        {
            string value;
            return table.TryGetValue(text, out value) ? value : text;
        }

        /// <summary>
        /// 翻译控件及其所有子控件的Text
        /// </summary>
        public void SetControlLaunguage(Control control)
        {
            control.Text = GetValueFromText(control.Text);
            foreach (Control child in control.Controls)
            {
                SetControlLaunguage(child);
            }
        }
    }
}
