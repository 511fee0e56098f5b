/*
 * Returns a new Monolith structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class MonolithFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Monolith();
        }
    }
}
