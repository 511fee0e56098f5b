/*
 * Returns a new Quarry structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Collector;

namespace Residuum.Structure.Factories
{
    public class QuarryFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Quarry();
        }
    }
}
