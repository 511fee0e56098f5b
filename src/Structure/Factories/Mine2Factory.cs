/*
 * MakeStructure returns a new AdvancedMine collector instance on every single call.
 */
using Residuum.Structure.Collector;

namespace Residuum.Structure.Factories
{
    public class Mine2Factory : Factory
    {
        public override Structure MakeStructure()
        {
            return new AdvancedMine();
        }
    }
}
