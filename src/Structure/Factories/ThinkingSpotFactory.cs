/*
 * Returns a new ThinkingSpot structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Research;

namespace Residuum.Structure.Factories
{
    public class ThinkingSpotFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new ThinkingSpot();
        }
    }
}
