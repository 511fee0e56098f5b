/*
 * Returns a new NothingResource structure each time MakeStructure is called, never shared.
 */
using Residuum.Structure.Resource;

namespace Residuum.Structure.Factories
{
    public class NothingResourceFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new NothingResource();
        }
    }
}
