// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices and .Media: the game only imports these
// namespaces. A namespace with no type is not seen by a referencing project, so each holds one
// internal placeholder.
namespace Microsoft.Xna.Framework.GamerServices
{
    internal static class Imported
    {
    }
}

namespace Microsoft.Xna.Framework.Media
{
    internal static class Imported
    {
    }
}
