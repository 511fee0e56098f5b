/*
 * Returns a new AdvancedElectricalArcFurnace from every MakeStructure call, one instance per call.
 */
using Residuum.Structure.ArcFurnace;

namespace Residuum.Structure.Factories
{
    public class ArcFurnace2Factory : Factory
    {
        public override Structure MakeStructure()
        {
            return new AdvancedElectricalArcFurnace();
        }
    }
}
