/*
 * Returns a new Extension structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class ExtensionFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Extension();
        }
    }
}
