/*
 * Returns a new Fire structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class FireFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Fire();
        }
    }
}
