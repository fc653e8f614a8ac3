/*
 * Describes a pluggable component by name, page, component type and associated menu item.
 */
using TELTATRO.Common.Navigation;

namespace TELTATRO.Common.DynamicComponent
{
    public interface IDynamicComponent
    {
        string Name { get; }
        string Page { get; }
        Type Component { get; }
        IMenuItem MenuItem { get; }
    }
}
