/*
 * Returns a new Spire structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class SpireFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Spire();
        }
    }
}
