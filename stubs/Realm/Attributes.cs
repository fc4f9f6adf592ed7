// Stand-in for Realm (Realms namespace): the attributes the models carry, the duplicate-key exception and
// the default schema list.
namespace Realms
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoredAttribute : Attribute;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public sealed class MapToAttribute(string mapping) : Attribute
    {
        public string Mapping { get; } = mapping;
    }

    public sealed class PreserveAttribute : Attribute
    {
        public PreserveAttribute() { }
        public PreserveAttribute(bool allMembers, bool conditional) => (AllMembers, Conditional) = (allMembers, conditional);
        public bool AllMembers { get; set; }
        public bool Conditional { get; set; }
    }
}

namespace Realms.Exceptions
{
    public class RealmDuplicatePrimaryKeyValueException(string message) : Exception(message);
}

namespace Realms.Schema
{
    public class RealmSchema
    {
        // Types named here are found first when a file's tables are read back by class name.
        internal static readonly List<Type> DefaultTypes = [];

        public static void AddDefaultTypes(IEnumerable<Type> types) => DefaultTypes.AddRange(types);
    }
}
