/*
 * Provides a text check for Chinese characters.
 */
using System.Text.RegularExpressions;

/// <summary>
/// 全局辅助函数
/// </summary>
internal static class GlobalFunctions
{
    /// <summary>
    /// 判断文本中是否含有中文字符
    /// </summary>
    /// <param name="text">检查对象文本</param>
    /// <returns>含有中文字符时为true</returns>
    internal static bool ContainsChinese(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }

        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            // Each character is tested alone against the range 一 to 龥 (U+4E00 to U+9FA5); the
            // first match returns true.
            if (Regex.IsMatch(ch.ToString(), "[一-龥]+$"))
            {
                return true;
            }
        }
        return false;
    }
}
