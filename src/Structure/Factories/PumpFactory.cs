/*
 * Returns a new Pump structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class PumpFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Pump();
        }
    }
}
