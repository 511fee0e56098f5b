/*
 * Returns a new DirtMound structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Tower;

namespace Residuum.Structure.Factories
{
    public class DirtMoundFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new DirtMound();
        }
    }
}
