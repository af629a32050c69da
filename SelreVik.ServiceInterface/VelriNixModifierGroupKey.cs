/*
 * Builds a value-type key from a menu item id and a modifier group id, so one dictionary entry is
 * held per pair.
 */
using System;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Dictionary key for one modifier group of one menu item; two keys are equal when both ids match.
    /// </summary>
    public struct VelriNixModifierGroupKey : IEquatable<VelriNixModifierGroupKey>
    {
        public readonly string categoryItemAsID;
        public readonly string modifierGroupID;

        public VelriNixModifierGroupKey(string categoryItemAsID, string modifierGroupID)
        {
            this.categoryItemAsID = categoryItemAsID;
            this.modifierGroupID = modifierGroupID;
        }

        public bool Equals(VelriNixModifierGroupKey other)
        {
            // The comparison is ordinal and case-sensitive, and two null ids count as equal.
            return string.Equals(categoryItemAsID, other.categoryItemAsID) && string.Equals(modifierGroupID, other.modifierGroupID);
        }

        public override bool Equals(object obj)
        {
            return obj is VelriNixModifierGroupKey other && Equals(other);
        }

        public override int GetHashCode()
        {
            // A null id hashes like an empty string, which Equals still tells apart. Multiplying
            // by 397 before the XOR means swapping the two ids usually changes the hash.
            return ((categoryItemAsID ?? "").GetHashCode() * 397) ^ (modifierGroupID ?? "").GetHashCode();
        }
    }
}
