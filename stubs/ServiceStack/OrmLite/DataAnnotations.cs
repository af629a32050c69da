// Stand-in for ServiceStack.DataAnnotations: the OrmLite mapping attributes the POCOs use.
using System;

namespace ServiceStack.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field)]
    public class AliasAttribute : Attribute
    {
        public string Name { get; set; }
        public AliasAttribute(string name) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class SchemaAttribute : Attribute
    {
        public string Name { get; set; }
        public SchemaAttribute(string name) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AutoIncrementAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IgnoreAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RequiredAttribute : Attribute { }

    /// <summary>A child POCO or list kept in its own table, not a column.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ReferenceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field)]
    public class ReferencesAttribute : Attribute
    {
        public Type Type { get; set; }
        public ReferencesAttribute(Type type) { Type = type; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ForeignKeyAttribute : ReferencesAttribute
    {
        public string OnDelete { get; set; }
        public string OnUpdate { get; set; }
        public string ForeignKeyName { get; set; }
        public ForeignKeyAttribute(Type type) : base(type) { }
    }
}
