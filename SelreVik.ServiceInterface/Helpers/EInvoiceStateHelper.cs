/*
 * Maps an e-invoice buyer address to a state id from AcEInvoiceAddressState and fits long
 * addresses into three bounded lines. ResolveStateIdOrDefault accepts a given id only if it is an
 * active state of the country. GetStateIdFromAddress builds a lookup of normalized state names
 * plus fixed aliases, then tries whole-phrase matches, two-letter abbreviations and single words
 * in turn before falling back to the not-applicable id. Both state methods query through the
 * constructor's connection on every call; SplitOverflowToNextLines is static and needs no
 * database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface.Helpers
{
    public class EInvoiceStateHelper
    {
        private readonly IDbConnection Db;

        public EInvoiceStateHelper(IDbConnection db)
        {
            Db = db;
        }

        public string ResolveStateIdOrDefault(string requestedStateId, string countryId = "MYS")
        {
            if (!string.IsNullOrWhiteSpace(requestedStateId))
            {
                // The id must match exactly, with no trimming or case folding, and belong to an
                // active row of countryId. Anything else, including blank input, yields the
                // fallback id.
                var ok = Db.Exists<AcEInvoiceAddressState>(x =>
                    x.AcEInvoiceAddressStateID == requestedStateId &&
                    x.AcEInvoiceAddressCountryID == countryId &&
                    x.IsActive == "Y");

                if (ok) return requestedStateId;
            }

            return GetNotApplicableStateId(countryId);
        }

        public string GetStateIdFromAddress(string addressLine0, string countryId = "MYS")
        {
            string fallbackStateId = GetNotApplicableStateId(countryId);

            if (string.IsNullOrWhiteSpace(addressLine0)) return fallbackStateId;

            var map = BuildStateLookup(countryId);
            var txt = Normalize(addressLine0);

            var tokens = txt.Split(' ');

            // 1) Phrase match with WORD BOUNDARIES only (whole words/phrases)
            foreach (var kv in map
                .Where(kv => kv.Key.Split(' ').Any(t => t.Length >= 3))
                .OrderByDescending(kv => kv.Key.Length))
            {
                // Keys with no word of 3+ letters, such as 'kl' and 'n s', were filtered out above
                // and are left to the alias steps. Trying longer keys first lets 'wilayah
                // persekutuan kuala lumpur' win over 'kuala lumpur' when both occur. The
                // lookarounds stop a key from matching inside a longer word.
                string pattern = @"(?<![a-z0-9])" + Regex.Escape(kv.Key) + @"(?![a-z0-9])";
                if (Regex.IsMatch(txt, pattern, RegexOptions.IgnoreCase))
                    return kv.Value;
            }

            // 2) Alias map with normalized keys (N.S., N S, NS)
            var aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Add these only if they exist in DB
            if (map.TryGetValue(Normalize("Kuala Lumpur"), out var klId)) aliases["kl"] = klId;
            // These two keys, 'kl' and 'ns', are the only ones steps 2 and 3 can return.
            if (map.TryGetValue(Normalize("Negeri Sembilan"), out var nsId)) aliases["ns"] = nsId;

            // N.S / N S / NS anywhere (case-insensitive)
            foreach (Match m in Regex.Matches(addressLine0, @"\b([A-Za-z])[\.\s]?([A-Za-z])\b"))
            {
                // The pattern runs on the raw text, not the normalized one, so 'N.S', 'N S', 'NS'
                // and 'KL' each yield a two-letter key. Other two-letter words match too but are
                // not aliases, so they are skipped.
                string key = (m.Groups[1].Value + m.Groups[2].Value).ToLowerInvariant();
                if (aliases.TryGetValue(key, out var stId))
                    return stId;
            }

            // 3) Standalone 2-letter token must match alias only (NS, KL)
            foreach (var t in tokens.Where(t => t.Length == 2))
            {
                if (aliases.TryGetValue(t, out var stId))
                    return stId;
            }

            // 4) Token 3+ letters must match exactly a state token (unknown tokens are ignored)
            foreach (var t in tokens.Where(t => t.Length >= 3))
            {
                // Only single-word keys can match here, since tokens hold no spaces; examples are
                // an alias such as 'penang' or 'labuan', or a one-word state description.
                if (map.TryGetValue(t, out var stateId))
                    return stateId;
            }

            // 5) Strict fallback
            return fallbackStateId;
        }

        private static string GetNotApplicableStateId(string countryId)
        {
            // MYS: Not Applicable
            return "17";
        }

        private Dictionary<string, string> BuildStateLookup(string countryId)
        {
            var states = Db.Select<AcEInvoiceAddressState>(x =>
                x.AcEInvoiceAddressCountryID == countryId &&
                x.IsActive == "Y");

            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (var st in states)
            {
                var desc = st.AcEInvoiceAddressStateDesc?.Trim();
                if (string.IsNullOrEmpty(desc)) continue;

                map[Normalize(desc)] = st.AcEInvoiceAddressStateID;
            }

            // Add targeted aliases that MUST exist
            Action<string, string> addAlias = (key, targetDesc) =>
            {
                // The target is found by its untrimmed description, ignoring case. If no active
                // row has it, the alias is still added and points at the fixed fallback id.
                // Aliases are added after the description loop, so they overwrite a description
                // key with the same normalized text.
                var target = states.FirstOrDefault(x =>
                    string.Equals(x.AcEInvoiceAddressStateDesc, targetDesc, StringComparison.OrdinalIgnoreCase));

                map[Normalize(key)] = target?.AcEInvoiceAddressStateID ?? "17";
            };

            addAlias("KL", "Wilayah Persekutuan Kuala Lumpur");
            addAlias("Kuala Lumpur", "Wilayah Persekutuan Kuala Lumpur");
            addAlias("W.P. Kuala Lumpur", "Wilayah Persekutuan Kuala Lumpur");
            addAlias("WP Kuala Lumpur", "Wilayah Persekutuan Kuala Lumpur");

            addAlias("Labuan", "Wilayah Persekutuan Labuan");
            addAlias("WP Labuan", "Wilayah Persekutuan Labuan");

            addAlias("Putrajaya", "Wilayah Persekutuan Putrajaya");
            addAlias("WP Putrajaya", "Wilayah Persekutuan Putrajaya");

            addAlias("Penang", "Pulau Pinang");
            addAlias("P. Pinang", "Pulau Pinang");
            addAlias("Pulau Pinang", "Pulau Pinang");

            addAlias("N.S", "Negeri Sembilan");

            return map;
        }

        // Normalize must make "N.S" -> "n s" and "N S" -> "n s"
        private static string Normalize(string s)
        {
            // Example: 'W.P. Kuala Lumpur' becomes 'w p kuala lumpur'. Characters outside the
            // listed set, such as '&', stay in place. A null argument throws, so callers check for
            // blank first.
            s = s.ToLowerInvariant();

            // Convert punctuation to spaces (so tokenization works)
            foreach (var ch in ".,/-_()")
                s = s.Replace(ch, ' ');

            // Collapse spaces
            s = Regex.Replace(s, @"\s+", " ").Trim();
            return s;
        }
        
        // BUYER ADDRESS - Split into 3 Address Lines (max. 150 char per line)
        public static void SplitOverflowToNextLines(ref string line0, ref string line1, ref string line2, int maxLen = 150)
        {
            // Null or blank inputs become empty strings, so all three ref lines are non-null
            // afterwards.
            line0 = NormalizeWs(line0);
            line1 = NormalizeWs(line1);
            line2 = NormalizeWs(line2);

            // push from 0 -> 1
            PushOverflow(ref line0, ref line1, maxLen);

            // push from 1 -> 2
            PushOverflow(ref line1, ref line2, maxLen);

            // final clamp
            if (!string.IsNullOrEmpty(line2) && line2.Length > maxLen)
            {
                int cut = FindBestCutIndex(line2, maxLen);
                line2 = line2.Substring(0, cut).Trim(); // remove remainder to keep max=150
            }
        }

        private static void PushOverflow(ref string src, ref string dest, int maxLen)
        {
            if (string.IsNullOrEmpty(src)) return;
            if (src.Length <= maxLen) return;

            // Example with maxLen 150: a 200-char src whose last comma within the first 150 chars
            // sits at position 120 keeps those 120 chars, comma included. The remaining 80 chars,
            // trimmed, are appended after dest's existing text, so the overflow follows rather
            // than precedes that text. If dest grows past maxLen, the next push or the final clamp
            // handles it.
            int cut = FindBestCutIndex(src, maxLen);

            string keep = src.Substring(0, cut).Trim();
            string roll = src.Substring(cut).Trim();

            src = keep;

            if (string.IsNullOrEmpty(roll)) return;

            // push roll into next line
            if (string.IsNullOrEmpty(dest))
                dest = roll;
            else
                dest = NormalizeWs(dest + " " + roll);
        }

        // Prefer cut at a boundary: ',', ';', '/', '-', '|' else fallback to space/last char
        private static int FindBestCutIndex(string s, int maxLen)
        {
            // Callers only reach this when s is longer than maxLen, so s[i - 1] stays in range. A
            // boundary character anywhere in the first maxLen chars wins over a later space. The
            // returned index sits just past the boundary, so the boundary stays on the kept part.
            var boundaries = new[] { ',', ';', '/', '-', '|' };

            // search backwards from maxLen
            for (int i = maxLen; i >= 1; i--)
            {
                char c = s[i - 1];

                if (boundaries.Contains(c)) return i;
            }

            // fallback: cut at last whitespace <= maxLen
            for (int i = maxLen; i >= 1; i--)
            {
                if (char.IsWhiteSpace(s[i - 1])) return i;
            }

            // final fallback: hard cut
            return maxLen;
        }

        private static string NormalizeWs(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return "";
            s = s.Replace("\r", " ").Replace("\n", " ");
            s = Regex.Replace(s, @"\s+", " ").Trim();
            return s;
        }
    }
}
