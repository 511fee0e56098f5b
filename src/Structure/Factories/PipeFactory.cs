/*
 * Returns a new Pipe structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class PipeFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Pipe();
        }
    }
}
