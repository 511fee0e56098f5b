/*
 * Returns a new ReinforcedHouse structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.House;

namespace Residuum.Structure.Factories
{
    public class ReinforcedHouseFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new ReinforcedHouse();
        }
    }
}
