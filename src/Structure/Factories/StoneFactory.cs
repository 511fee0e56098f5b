/*
 * Returns a new Stone resource structure each time MakeStructure is called, never shared.
 */
using Residuum.Structure.Resource;

namespace Residuum.Structure.Factories
{
    public class StoneFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Stone();
        }
    }
}
