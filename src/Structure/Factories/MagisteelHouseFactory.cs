/*
 * Returns a new MagisteelHouse structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.House;

namespace Residuum.Structure.Factories
{
    public class MagisteelHouseFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new MagisteelHouse();
        }
    }
}
