/*
 * Returns a new Nothing structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class NothingFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Nothing();
        }
    }
}
