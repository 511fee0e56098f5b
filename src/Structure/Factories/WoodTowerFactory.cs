/*
 * Returns a new WoodTower structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Tower;

namespace Residuum.Structure.Factories
{
    public class WoodTowerFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new WoodTower();
        }
    }
}
