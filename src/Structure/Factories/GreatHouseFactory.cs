/*
 * Returns a new GreatHouse structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.House;

namespace Residuum.Structure.Factories
{
    public class GreatHouseFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new GreatHouse();
        }
    }
}
