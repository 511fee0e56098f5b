/*
 * Returns a new Water resource structure each time MakeStructure is called, never shared.
 */
using Residuum.Structure.Resource;

namespace Residuum.Structure.Factories
{
    public class WaterFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Water();
        }
    }
}
