/*
 * Returns a new Collector.DirtHole, the Dirt gatherer, from every MakeStructure call.
 */
using Residuum.Structure.Tower;

namespace Residuum.Structure.Factories
{
    public class DirtHoleFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Collector.DirtHole();
        }
    }
}
