/*
 * Returns a new Dust resource structure from every MakeStructure call.
 */
using Residuum.Structure.Resource;

namespace Residuum.Structure.Factories
{
    public class DustFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Dust();
        }
    }
}
