/*
 * Returns a new ImprovedCraftingStation, the 50-health crafter, from every MakeStructure call.
 */
using Residuum.Structure.Crafter;

namespace Residuum.Structure.Factories
{
    public class Crafter3Factory : Factory
    {
        public override Structure MakeStructure()
        {
            return new ImprovedCraftingStation();
        }
    }
}
