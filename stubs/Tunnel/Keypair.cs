// Stand-in for the tunnel service's key generation: Curve25519 keys from BouncyCastle, in Base64.
using System;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Tunnel
{
    public class Keypair
    {
        public readonly string Public;
        public readonly string Private;

        public Keypair(string pub, string priv)
        {
            Public = pub;
            Private = priv;
        }

        public static Keypair Generate()
        {
            X25519PrivateKeyParameters key = new X25519PrivateKeyParameters(new SecureRandom());
            return new Keypair(Convert.ToBase64String(key.GeneratePublicKey().GetEncoded()), Convert.ToBase64String(key.GetEncoded()));
        }
    }
}
