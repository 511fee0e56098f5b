/*
 * Returns a new Pool structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class PoolFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Pool();
        }
    }
}
