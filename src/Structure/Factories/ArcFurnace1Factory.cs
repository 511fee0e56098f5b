/*
 * Returns a new ArcFurnace, the class inside the ArcFurnace namespace, on every MakeStructure
 * call.
 */
using Residuum.Structure.ArcFurnace;

namespace Residuum.Structure.Factories
{
    public class ArcFurnace1Factory : Factory
    {
        public override Structure MakeStructure()
        {
            return new ArcFurnace.ArcFurnace();
        }
    }
}
