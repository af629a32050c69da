using System;
using System.Globalization;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// A GalsaRo major.minor version such as 2026.2.
    ///
    /// GalsaRo reports its version as <c>Major.Minor.Patch</c>.
    /// This API treats the <b>first two segments as the whole version</b> — every GalsaRo 2026.2 root
    /// (2026.2.0, 2026.2.1, 2026.2.145, …) shares one data model, so the API gates on 2026.2, not the patch.
    /// </summary>
    public sealed class GalsaRoVersion : IComparable<GalsaRoVersion>, IEquatable<GalsaRoVersion>
    {
        public int Major { get; private set; }
        public int Minor { get; private set; }

        public GalsaRoVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        /// <summary>
        /// Parses <c>2026.2</c>, <c>2026.2.1</c> or <c>2026.2.145</c> — only the major.minor is kept.
        /// Also tolerates a trailing suffix such as <c>2026.2.145 (with SST tariff)</c>.
        /// </summary>
        public static bool TryParse(string text, out GalsaRoVersion version)
        {
            version = null;
            if (string.IsNullOrWhiteSpace(text))
                return false;

            var trimmed = text.Trim();
            // Only the text before the first space is parsed: "2026.2.145 (with SST tariff)"
            // becomes "2026.2.145". space is never 0 because the text is already trimmed.
            int space = trimmed.IndexOf(' ');
            if (space > 0)
                trimmed = trimmed.Substring(0, space);

            var parts = trimmed.Split('.');
            // A bare "2026" is rejected. Segments after the second are never checked, so
            // "2026.2.x" still parses.
            if (parts.Length < 2)
                return false;

            int major;
            // NumberStyles.None accepts digits only, so a sign, inner spaces or separators fail,
            // as does a value above int.MaxValue.
            if (!int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out major))
                return false;

            int minor;
            if (!int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out minor))
                return false;

            version = new GalsaRoVersion(major, minor);
            return true;
        }

        public static GalsaRoVersion Parse(string text)
        {
            GalsaRoVersion version;
            if (!TryParse(text, out version))
                throw new FormatException("'" + text + "' is not a GalsaRo version. Expected major.minor, for example 2026.2.");
            return version;
        }

        /// <summary>
        /// True when <paramref name="databaseVersion"/> is at least <paramref name="requiredVersion"/>
        /// (compared as major.minor). Both arguments accept any full GalsaRo version and are truncated.
        /// </summary>
        public static bool IsAtLeast(string databaseVersion, string requiredVersion)
        {
            GalsaRoVersion database;
            if (!TryParse(databaseVersion, out database))
                return false;

            GalsaRoVersion required;
            if (!TryParse(requiredVersion, out required))
                return false;

            // If either side cannot be parsed the result is false, so an unreadable version never
            // passes the gate.
            return database.CompareTo(required) >= 0;
        }

        public int CompareTo(GalsaRoVersion other)
        {
            // Null sorts before every version.
            if (other == null)
                return 1;

            int majorCompare = Major.CompareTo(other.Major);
            // Major is compared first, then minor, both as numbers: 2027.0 > 2026.11, and 2026.10
            // > 2026.9, unlike string order.
            return majorCompare != 0 ? majorCompare : Minor.CompareTo(other.Minor);
        }

        public bool Equals(GalsaRoVersion other)
        {
            // The patch is not kept, so 2026.2.1 and 2026.2.145 are equal.
            return other != null && Major == other.Major && Minor == other.Minor;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GalsaRoVersion);
        }

        public override int GetHashCode()
        {
            // * binds before ^, giving (Major * 397) ^ Minor. Equal versions always hash equal.
            return Major * 397 ^ Minor;
        }

        public override string ToString()
        {
            // Always exactly two segments, so the result parses back to an equal version.
            return Major.ToString(CultureInfo.InvariantCulture) + "." + Minor.ToString(CultureInfo.InvariantCulture);
        }
    }
}
