// Stand-in for Unity: the UnityEngine.EventSystems namespace (only imported by the scripts; nothing from it is used)
namespace UnityEngine.EventSystems;

internal static class EventSystemsPlaceholder
{
}
