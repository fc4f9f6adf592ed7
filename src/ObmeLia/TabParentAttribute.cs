using ObmeLia.Enums;

namespace ObmeLia;

/// <summary>The tab a view model's page belongs to.</summary>
[AttributeUsage(AttributeTargets.Class)]
public class TabParentAttribute(TabItemEnum parentTab) : Attribute
{
    public TabItemEnum ParentTab { get; } = parentTab;
}
