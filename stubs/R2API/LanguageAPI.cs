// Stand-in for the R2API modding library: text for language tokens, stored in the game's language tables.
using RoR2;

namespace R2API
{
    public static class LanguageAPI
    {
        /// <summary>Sets the text of a token.</summary>
        public static void Add(string key, string value) => Language.SetString(key, value);

        /// <summary>Lays text over a token: it wins over the text set with Add, before or after.</summary>
        public static void AddOverlay(string key, string value) => Language.SetOverlay(key, value);
    }
}
