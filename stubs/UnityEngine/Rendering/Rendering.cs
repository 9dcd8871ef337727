// Stands in for the UnityEngine.Rendering namespace, which src/ names in a using directive but takes nothing from.
namespace UnityEngine.Rendering
{
    internal static class Namespace { }
}
