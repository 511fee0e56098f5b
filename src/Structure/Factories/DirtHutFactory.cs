/*
 * Returns a new DirtHut structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.House;

namespace Residuum.Structure.Factories
{
    public class DirtHutFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new DirtHut();
        }
    }
}
