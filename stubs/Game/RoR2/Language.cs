// Stand-in for the game: the language tables that turn text tokens into display text.
using System.Collections.Generic;

namespace RoR2
{
    public static class Language
    {
        // Text per token. R2API's LanguageAPI.Add writes here through SetString, AddOverlay through SetOverlay.
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> overlays = new Dictionary<string, string>();

        internal static void SetString(string token, string text) => strings[token] = text;

        // An overlay is laid over the text of its token and wins over it.
        internal static void SetOverlay(string token, string text) => overlays[token] = text;

        // A fresh game: no text stored.
        public static void Clear()
        {
            strings.Clear();
            overlays.Clear();
        }

        // The text stored for the token, or the token itself when none is stored.
        public static string GetString(string token)
        {
            if (token == null)
            {
                return null;
            }
            if (overlays.TryGetValue(token, out string overlay))
            {
                return overlay;
            }
            return strings.TryGetValue(token, out string text) ? text : token;
        }

        public static string GetStringFormatted(string token, params object[] args) => string.Format(GetString(token), args);
    }
}
