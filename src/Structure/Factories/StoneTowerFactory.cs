/*
 * Returns a new StoneTower structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Tower;

namespace Residuum.Structure.Factories
{
    public class StoneTowerFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new StoneTower();
        }
    }
}
