/*
 * Returns a new ReinforcedTower structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Tower;

namespace Residuum.Structure.Factories
{
    public class ReinforcedTowerFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new ReinforcedTower();
        }
    }
}
