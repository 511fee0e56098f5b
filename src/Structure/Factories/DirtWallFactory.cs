/*
 * Returns a new DirtWall structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Wall;

namespace Residuum.Structure.Factories
{
    public class DirtWallFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new DirtWall();
        }
    }
}
