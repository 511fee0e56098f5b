/*
 * Returns a new CraftingStation, the 20-health crafter, from every MakeStructure call.
 */
using Residuum.Structure.Crafter;

namespace Residuum.Structure.Factories
{
    public class Crafter1Factory : Factory
    {
        public override Structure MakeStructure()
        {
            return new CraftingStation();
        }
    }
}
