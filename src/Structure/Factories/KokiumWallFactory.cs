/*
 * Returns a new KokiumWall structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Wall;

namespace Residuum.Structure.Factories
{
    public class KokiumWallFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new KokiumWall();
        }
    }
}
