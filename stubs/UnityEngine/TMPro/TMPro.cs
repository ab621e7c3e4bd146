// Stand-in for Unity: the TMPro namespace of TextMeshPro (only imported by the scripts; nothing from it is used)
namespace TMPro;

internal static class TMProPlaceholder
{
}
