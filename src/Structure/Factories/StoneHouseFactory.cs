/*
 * Returns a new StoneHouse structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.House;

namespace Residuum.Structure.Factories
{
    public class StoneHouseFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new StoneHouse();
        }
    }
}
