/*
 * Returns a new Farm structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class FarmFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Farm();
        }
    }
}
