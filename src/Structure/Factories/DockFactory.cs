/*
 * Returns a new Dock structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class DockFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Dock();
        }
    }
}
