/*
 * Returns a new KokiumTower structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Tower;

namespace Residuum.Structure.Factories
{
    public class KokiumTowerFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new KokiumTower();
        }
    }
}
