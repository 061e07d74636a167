// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the sign-in service), which MonoGame
// does not have. Only the members the game calls; nobody is ever signed in here.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer
    {
        public string Gamertag { get; private set; }
    }

    public class SignedInGamerCollection
    {
        /// <summary>No gamer signs in here, so every slot is empty.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
