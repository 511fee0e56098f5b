/*
 * Returns a new AdvancedCraftingStation, the 40-health crafter, from every MakeStructure call.
 */
using Residuum.Structure.Crafter;

namespace Residuum.Structure.Factories
{
    public class Crafter2Factory : Factory
    {
        public override Structure MakeStructure()
        {
            return new AdvancedCraftingStation();
        }
    }
}
