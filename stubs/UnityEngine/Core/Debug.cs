// Stand-in for UnityEngine.Debug, written for this project: headless, not Unity.
// One line a message on standard output; rich-text tags are dropped, as a console without them would show the text.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly Regex RichText = new Regex("</?(b|i|color|size)(=[^>]*)?>");

        public static void Log(object message) => Write("", message);

        public static void LogWarning(object message) => Write("[warning] ", message);

        public static void LogError(object message) => Write("[error] ", message);

        public static void LogError(object message, Object context) => Write("[error] ", message);

        private static void Write(string mark, object message)
        {
            string text = RichText.Replace(message?.ToString() ?? "Null", "");
            Console.Out.WriteLine(mark + text.Replace("\r", "").Replace("\n", " | "));
        }
    }
}
