/*
 * Returns a new HydroelectricGenerator, the water-driven generator, from every MakeStructure call.
 */
using Residuum.Structure.Generator;

namespace Residuum.Structure.Factories
{
    public class HydroelectricGeneratorFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new HydroelectricGenerator();
        }
    }
}
