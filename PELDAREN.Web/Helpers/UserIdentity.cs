/*
 * Generates a random password and its hash for a new account. Ten bytes from a cryptographic
 * generator each pick one character of the alphabet, and the result is hashed with
 * Crypto.HashPassword.
 */
using System.Security.Cryptography;
using System.Web.Helpers;

namespace PELDAREN.Helpers
{
    public static class UserIdentity
    {
        /// <summary>
        /// 57 characters; I, O, l, 0 and 1 are left out.
        /// </summary>
        private const string PasswordChars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";

        /// <summary>
        /// A new random password of 10 characters and its salted PBKDF2 hash.
        /// </summary>
        public static void GetRandomPassword(out string password, out string hashPassword)
        {
            byte[] random = new byte[10];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(random);

            char[] chars = new char[random.Length];
            for (int i = 0; i < random.Length; i++)
                chars[i] = PasswordChars[random[i] % PasswordChars.Length];

            password = new string(chars);
            hashPassword = Crypto.HashPassword(password);
        }
    }
}
