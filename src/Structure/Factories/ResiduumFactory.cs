/*
 * Returns a new Resource.Residuum structure, named by its full global path, per call.
 */
namespace Residuum.Structure.Factories
{
    public class ResiduumFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new global::Residuum.Structure.Resource.Residuum();
        }
    }
}
