/*
 * Returns a new GreatWall structure each time MakeStructure is called, never a shared one.
 */
using Residuum.Structure.Wall;

namespace Residuum.Structure.Factories
{
    public class GreatWallFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new GreatWall();
        }
    }
}
