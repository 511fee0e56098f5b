/*
 * Returns a new Generator class instance, written with global:: because Generator is also a
 * namespace name.
 */
using Residuum.Structure.Generator;

namespace Residuum.Structure.Factories
{
    public class GeneratorFactory : Factory
    {
        public override Structure MakeStructure()
        {
            return new global::Residuum.Structure.Generator.Generator();
        }
    }
}
