/*
 * Concrete menu item adding nothing to the inherited NavigableMenuItem properties.
 */
namespace TELTATRO.Common.Navigation
{
	public class SecondaryMenuItem : NavigableMenuItem
	{
	}
}
