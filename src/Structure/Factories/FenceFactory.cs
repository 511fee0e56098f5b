/*
 * Returns a new Fence structure from every call to MakeStructure.
 */
using Residuum.Structure.Wall;

namespace Residuum.Structure.Factories
{
    public class FenceFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Fence();
        }
    }
}
