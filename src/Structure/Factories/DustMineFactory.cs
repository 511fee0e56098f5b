/*
 * Returns a new DustMine collector, which gathers Dust, from every MakeStructure call.
 */
using Residuum.Structure.Collector;

namespace Residuum.Structure.Factories
{
    public class DustMineFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new DustMine();
        }
    }
}
