/*
 * Returns a new Mine collector instance from every MakeStructure call.
 */
using Residuum.Structure.Collector;

namespace Residuum.Structure.Factories
{
    public class MineFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Mine();
        }
    }
}
