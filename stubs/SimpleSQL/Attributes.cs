// Stands in for SimpleSQL (the Unity SQLite plugin): its table-mapping attributes, handed on to sqlite-net.
using System;

namespace SimpleSQL
{
    // sqlite-net honours subclasses of its Ignore, Indexed and MaxLength. It knows PrimaryKey, AutoIncrement and
    // NotNull only by its exact types; the game's database layer keys every table on its `id` property instead.
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IgnoreAttribute : SQLite.IgnoreAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class IndexedAttribute : SQLite.IndexedAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class MaxLengthAttribute : SQLite.MaxLengthAttribute
    {
        public MaxLengthAttribute(int length) : base(length)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NotNullAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultAttribute : Attribute
    {
        public DefaultAttribute(object value)
        {
        }
    }
}
