// Stand-in for the I2 Localization asset: one language, its terms read once from
// Resources/I2Languages.csv (lines `key,text`, CSV quoting); an unknown term reads as itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        /// <summary>
        /// Every argument but Term is ignored here, whereas I2 Localization uses them to fix
        /// right-to-left text, apply parameters and pick a language other than the current one.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return GetTranslation(Term);
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            terms ??= Load();
            return terms.TryGetValue(Term, out var text) ? text : Term;
        }

        static Dictionary<string, string> Load()
        {
            var result = new Dictionary<string, string>();
            string csv = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"));
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, header = true;
            for (int i = 0; i <= csv.Length; i++)
            {
                char c = i < csv.Length ? csv[i] : '\n';
                if (quoted)
                {
                    if (c != '"')
                        field.Append(c);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"')
                        field.Append(csv[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',' || c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    if (c == '\n')
                    {
                        if (!header && row.Count >= 2)
                            result[row[0]] = row[1];
                        header = false;
                        row.Clear();
                    }
                }
                else if (c != '\r')
                    field.Append(c);
            }
            return result;
        }
    }
}
