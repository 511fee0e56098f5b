/*
 * Returns a new GreatTower structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Tower;

namespace Residuum.Structure.Factories
{
    public class GreatTowerFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new GreatTower();
        }
    }
}
