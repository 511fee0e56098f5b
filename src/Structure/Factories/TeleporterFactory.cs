/*
 * Returns a new Teleporter structure from every call to MakeStructure.
 */
namespace Residuum.Structure.Factories
{
    public class TeleporterFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new Teleporter();
        }
    }
}
