// Stands in for DOTween: src/ only names its namespace (using DG.Tweening) and calls nothing in it.
namespace DG.Tweening
{
    internal static class Placeholder { }
}
