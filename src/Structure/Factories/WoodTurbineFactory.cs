/*
 * Returns a new WoodTurbine, the Dust-burning generator, fully qualified, from every MakeStructure
 * call.
 */
using Residuum.Structure.Generator;

namespace Residuum.Structure.Factories
{
    public class WoodTurbineFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new global::Residuum.Structure.Generator.WoodTurbine();
        }
    }
}
