// Stand-in for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have. The game only
// holds a StorageDevice reference, which stays null; the save file is written to a plain folder.
namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
    }
}
