/*
 * Declares a contract for loading dynamic components, looking one up by name or by page, and
 * listing component types and menu items; each menu getter takes a flag for whether hidden items
 * are included.
 */
using TELTATRO.Common.Navigation;

namespace TELTATRO.Common.DynamicComponent;

public interface IComponentLoader
{
    void LoadComponents();

    IDynamicComponent? GetComponentByName(string name);

    IDynamicComponent? GetComponentByPage(string name);

    IEnumerable<Type> Components { get; }
    IEnumerable<TopMenuItem> GetTopMenuItems(bool getHiddenItems = false);

    IEnumerable<SecondaryMenuItem> GetSecondaryMenuItems(bool getHiddenItems = false);
    IEnumerable<IDynamicComponent> GetFunctionalMenuItemComponents(bool getHiddenItems = false);
}
