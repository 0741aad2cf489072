// Stand-in for Microsoft.AspNet.Identity.PasswordHasher (package Microsoft.AspNet.Identity.Core). A hash is the Base64
// of a format byte 0, a random 16-byte salt and 32 bytes of PBKDF2 (HMAC-SHA1, 1000 iterations) of the password.
using System;
using System.Security.Cryptography;

namespace Microsoft.AspNet.Identity
{
    /// <summary>
    /// Unlike the library's class, this one implements no IPasswordHasher interface, so
    /// UserManager.PasswordHasher takes this class itself.
    /// </summary>
    public class PasswordHasher
    {
        private const int SaltSize = 16;
        private const int KeySize = 32;
        private const int Iterations = 1000;

        public virtual string HashPassword(string password)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, SaltSize, Iterations))
            {
                var hash = new byte[1 + SaltSize + KeySize];
                Buffer.BlockCopy(pbkdf2.Salt, 0, hash, 1, SaltSize);
                Buffer.BlockCopy(pbkdf2.GetBytes(KeySize), 0, hash, 1 + SaltSize, KeySize);
                return Convert.ToBase64String(hash);
            }
        }

        public virtual PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            byte[] hash;
            try
            {
                hash = Convert.FromBase64String(hashedPassword ?? "");
            }
            catch (FormatException)
            {
                return PasswordVerificationResult.Failed;
            }
            // A null providedPassword gives Failed here; the library throws ArgumentNullException.
            if (providedPassword == null || hash.Length != 1 + SaltSize + KeySize || hash[0] != 0)
                return PasswordVerificationResult.Failed;
            var salt = new byte[SaltSize];
            Buffer.BlockCopy(hash, 1, salt, 0, SaltSize);
            using (var pbkdf2 = new Rfc2898DeriveBytes(providedPassword, salt, Iterations))
            {
                var key = pbkdf2.GetBytes(KeySize);
                int difference = 0;
                for (int i = 0; i < KeySize; i++)
                    difference |= key[i] ^ hash[1 + SaltSize + i];
                return difference == 0 ? PasswordVerificationResult.Success : PasswordVerificationResult.Failed;
            }
        }
    }
}
