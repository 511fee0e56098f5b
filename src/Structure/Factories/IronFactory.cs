/*
 * Returns a new Iron resource structure from every MakeStructure call.
 */
using Residuum.Structure.Resource;

namespace Residuum.Structure.Factories
{
    public class IronFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Iron();
        }
    }
}
