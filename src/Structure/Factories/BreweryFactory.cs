/*
 * Returns a new Brewery structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class BreweryFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Brewery();
        }
    }
}
