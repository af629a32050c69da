// Stand-in for SmartAccLibrary.SmartAccSecureKey: the fixed Triple DES key and IV of this stand-in (its own values, not the maker's).
using System;

namespace SmartAccLibrary
{
    public static class SmartAccSecureKey
    {
        public static byte[] SmartTripleDesKey() => Convert.FromBase64String("R2fiOHU8YRE2bwPR4+GveA1b1lO4PgwE");

        public static byte[] SmartTripleDesIV() => Convert.FromBase64String("i+6WSrlxV7k=");
    }
}
