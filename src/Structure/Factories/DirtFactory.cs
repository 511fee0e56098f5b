/*
 * Returns a new Dirt resource structure from every MakeStructure call.
 */
using Residuum.Structure.Resource;

namespace Residuum.Structure.Factories
{
    public class DirtFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Dirt();
        }
    }
}
