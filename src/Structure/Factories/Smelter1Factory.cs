/*
 * Returns a new Smelter, the class in the Smelter namespace, per MakeStructure call.
 */
using Residuum.Structure.Smelter;

namespace Residuum.Structure.Factories
{
    public class Smelter1Factory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Smelter.Smelter();
        }
    }
}
