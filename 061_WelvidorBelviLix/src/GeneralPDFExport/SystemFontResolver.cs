using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace Welvidor.BelviLix.GeneralPDFExport
{
    /// <summary>
    /// Finds PDFsharp's fonts among the machine's TrueType files (Windows' font folder, or
    /// /usr/share/fonts and the user's fonts elsewhere), matching a family name to a file name
    /// ("Times New Roman" to timesnewroman*.ttf, "DejaVu Sans" to DejaVuSans*.ttf). Bold and italic
    /// take the face file with that suffix, else are simulated; an unknown family gets DejaVu Sans,
    /// Arial or the first font found.
    /// </summary>
    internal class SystemFontResolver : IFontResolver
    {
        private static readonly string[] BoldSuffixes = { "-bold", "bd", "b" };
        private static readonly string[] ItalicSuffixes = { "-italic", "-oblique", "i" };
        private static readonly string[] BoldItalicSuffixes = { "-bolditalic", "-boldoblique", "bi", "z" };
        private readonly Dictionary<string, string> m_files;

        private SystemFontResolver()
        {
            string[] folders =
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                "/usr/share/fonts",
                "/usr/local/share/fonts",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts")
            };
            m_files = new Dictionary<string, string>();
            foreach (string folder in folders.Where(f => string.IsNullOrEmpty(f) == false && Directory.Exists(f)))
            {
                foreach (string file in Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories))
                {
                    string key = Key(Path.GetFileNameWithoutExtension(file));
                    string extension = Path.GetExtension(file).ToLowerInvariant();
                    if ((extension == ".ttf" || extension == ".otf") && m_files.ContainsKey(key) == false)
                        m_files.Add(key, file);
                }
            }
        }

        /// <summary>
        /// Sets this resolver for PDFsharp unless the program already set one.
        /// </summary>
        public static void Install()
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new SystemFontResolver();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            string family = Key(familyName);
            if (m_files.ContainsKey(family) == false)
                family = new[] { "dejavusans", "arial" }.FirstOrDefault(m_files.ContainsKey) ?? m_files.Keys.FirstOrDefault();
            if (family == null)
                return null;
            string[] suffixes = bold && italic ? BoldItalicSuffixes : bold ? BoldSuffixes : italic ? ItalicSuffixes : new string[0];
            string face = suffixes.Select(suffix => family + Key(suffix)).FirstOrDefault(m_files.ContainsKey);
            if (face != null)
                return new FontResolverInfo(face);
            return new FontResolverInfo(family, bold, italic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(m_files[faceName]);
        }

        private static string Key(string name)
        {
            return new string(name.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
        }
    }
}
