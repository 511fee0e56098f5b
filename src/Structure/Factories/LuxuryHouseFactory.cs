/*
 * Returns a new LuxuryHouse structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.House;

namespace Residuum.Structure.Factories
{
    public class LuxuryHouseFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new LuxuryHouse();
        }
    }
}
