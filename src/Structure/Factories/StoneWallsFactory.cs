/*
 * Returns a new StoneWall structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Wall;

namespace Residuum.Structure.Factories
{
    public class StoneWallsFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new StoneWall();
        }
    }
}
