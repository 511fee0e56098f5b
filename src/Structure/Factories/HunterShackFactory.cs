/*
 * Returns a new HunterShack structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class HunterShackFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new HunterShack();
        }
    }
}
