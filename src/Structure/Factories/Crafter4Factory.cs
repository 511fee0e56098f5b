/*
 * Returns a new AwesomeCraftingStation, the 60-health crafter, from every MakeStructure call.
 */
using Residuum.Structure.Crafter;

namespace Residuum.Structure.Factories
{
    public class Crafter4Factory : Factory
    {
        public override Structure MakeStructure()
        {
            return new AwesomeCraftingStation();
        }
    }
}
