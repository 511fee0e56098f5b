/*
 * Returns a new AdvancedSmelter structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Smelter;

namespace Residuum.Structure.Factories
{
    public class Smelter2Factory : Factory
    {
        public override Structure MakeStructure()
        {
            return new AdvancedSmelter();
        }
    }
}
