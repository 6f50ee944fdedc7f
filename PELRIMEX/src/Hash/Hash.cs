using System.IO;
using System.Security.Cryptography;
using Konscious.Security.Cryptography;
using Force.Crc32;

namespace PELRIMEX.Hash
{
    /// <summary>
    /// Unkeyed BLAKE2b. It is part of the .dat file format (Try.Write, Try.BR), so the output must stay the real algorithm.
    /// </summary>
    public static class B2
    {
        /// <param name="hashSize">Output size in bytes, 4 to 64.</param>
        public static byte[] Get(byte[] data, int hashSize)
        {
            using (var b2 = new HMACBlake2B(hashSize * 8))
            {
                return b2.ComputeHash(data);
            }
        }

        /// <summary>BLAKE2b of the parts joined in order.</summary>
        public static byte[] Get(int hashSize, params byte[][] parts)
        {
            using (var ms = new MemoryStream())
            {
                foreach (byte[] p in parts) ms.Write(p, 0, p.Length);
                return Get(ms.ToArray(), hashSize);
            }
        }
    }

    /// <summary>
    /// CRC-32C (Castagnoli), as stored beside the texts of the language files.
    /// </summary>
    public static class Crc32C
    {
        public static uint Get(byte[] data) => Crc32CAlgorithm.Compute(data);
    }

    /// <summary>
    /// Salted, deliberately slow password hash (PBKDF2 with HMAC-SHA1): 16 bytes of salt followed by the 20 byte key, 36 bytes in all.
    /// </summary>
    public static class PassHasher
    {
        private const int SaltSize = 16, KeySize = 20, Spins = 10;

        /// <param name="spinsMultiplier">The work factor: the iteration count is this times 10.</param>
        public static byte[] GetHash(string pass, int spinsMultiplier)
        {
            byte[] salt = new byte[SaltSize];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(salt);

            byte[] hash = new byte[SaltSize + KeySize];
            salt.CopyTo(hash, 0);
            Derive(pass, salt, spinsMultiplier).CopyTo(hash, SaltSize);
            return hash;
        }

        public static bool IsPass(string text, byte[] hash, int spinsMultiplier)
        {
            if (hash == null || hash.Length != SaltSize + KeySize) return false;

            byte[] salt = new byte[SaltSize], key = new byte[KeySize];
            System.Array.Copy(hash, salt, SaltSize);
            System.Array.Copy(hash, SaltSize, key, 0, KeySize);
            return Derive(text, salt, spinsMultiplier).IsEqual(key);
        }

        private static byte[] Derive(string pass, byte[] salt, int spinsMultiplier)
        {
            using (var kdf = new Rfc2898DeriveBytes(Str.ToBytes(pass), salt, spinsMultiplier * Spins))
            {
                return kdf.GetBytes(KeySize);
            }
        }
    }
}
