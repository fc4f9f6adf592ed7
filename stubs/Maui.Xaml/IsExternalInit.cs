// Part of the XAML step of the stand-in build (stand-in for MAUI's XAML compiler): see XamlGenerator.cs.
// Lets records compile for netstandard2.0.
namespace System.Runtime.CompilerServices
{
    static class IsExternalInit { }
}
