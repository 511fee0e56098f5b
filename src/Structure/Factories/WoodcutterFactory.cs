/*
 * Returns a new Woodcutter structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Collector;

namespace Residuum.Structure.Factories
{
    public class WoodcutterFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Woodcutter();
        }
    }
}
