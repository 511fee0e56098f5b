/*
 * Returns a new Gold resource structure from every MakeStructure call.
 */
using Residuum.Structure.Resource;

namespace Residuum.Structure.Factories
{
    public class GoldFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Gold();
        }
    }
}
