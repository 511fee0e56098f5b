/*
 * Returns a new LogCabin structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.House;

namespace Residuum.Structure.Factories
{
    public class LogCabinFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new LogCabin();
        }
    }
}
