/*
 * Returns a new IndustrialWall structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Wall;

namespace Residuum.Structure.Factories
{
    public class IndustrialWallFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new IndustrialWall();
        }
    }
}
