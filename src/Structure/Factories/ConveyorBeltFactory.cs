/*
 * Returns a fresh Conveyor structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class ConveyorBeltFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Conveyor();
        }
    }
}
