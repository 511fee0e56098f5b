/*
 * Returns a new Lead resource structure from every MakeStructure call.
 */
using Residuum.Structure.Resource;

namespace Residuum.Structure.Factories
{
    public class LeadFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Lead();
        }
    }
}
