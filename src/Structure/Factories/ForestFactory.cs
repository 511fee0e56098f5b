/*
 * Returns a new Forest resource structure from every MakeStructure call.
 */
using Residuum.Structure.Resource;

namespace Residuum.Structure.Factories
{
    public class ForestFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Forest();
        }
    }
}
