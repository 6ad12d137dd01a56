/*
 * Formats strings through one shared StringBuilder that is emptied before each call; for example,
 * "{0}/{1}" with "a" and "b" gives "a/b".
 */
using System.Text;

namespace TalsaTo
{
    public static class StringUtils
    {
        private static StringBuilder m_stringBuilder = new StringBuilder();

        public static string generateString(string format, params object[] args)
        {
            m_stringBuilder.Remove(0, m_stringBuilder.Length);
            m_stringBuilder.AppendFormat(format, args);
            return m_stringBuilder.ToString();
        }
    }
}
