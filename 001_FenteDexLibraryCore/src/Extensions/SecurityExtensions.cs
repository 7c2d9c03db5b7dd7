using Microsoft.AspNetCore.Cryptography.KeyDerivation;
using System;
using System.Security.Cryptography;

namespace FenteDex.Library.Extensions
{
    public static class SecurityExtensions
    {
        /// <summary>
        /// Método para criptografar a senha usando uma função de hash unidirecional.
        /// </summary>
        /// <param name="password">Senha a ser criptografada.</param>
        /// <returns>Senha criptografada.</returns>
        public static string CreatePasswordHash(this string password)
        {
            // Cost 12 means 2^12 rounds. The salt is generated here and embedded in the result.
            return BCrypt.Net.BCrypt.HashPassword(password, 12);
        }

        /// <summary>
        /// Método para criptografar a senha usando o salt gerado.
        /// </summary>
        /// <param name="password">Senha a ser criptografada.</param>
        /// <param name="salt">Salt previamente gerado.</param>
        /// <returns>Senha criptografada.</returns>
        public static string Encrypt(this string password, string salt)
        {
            // The salt must be Base64, as GeraSalt makes it. The same password and salt always
            // give the same 32 bytes, which become 44 Base64 characters, so stored values can be
            // compared as plain strings.
            return Convert.ToBase64String(KeyDerivation.Pbkdf2(password, Convert.FromBase64String(salt),
                                          prf: KeyDerivationPrf.HMACSHA1, iterationCount: 10000, numBytesRequested: 256 / 8)
            );
        }

        /// <summary>
        /// Método para gerar o salt.
        /// </summary>
        /// <returns>O salt gerado.</returns>
        public static string GeraSalt()
        {
            // 16 bytes become 24 Base64 characters.
            var bytes = new byte[128 / 8];
            using (var keyGenerator = RandomNumberGenerator.Create())
            {
                keyGenerator.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Método para confirmar as senhas.
        /// <para> Compara a senha com a senha criptografada usando o BCrypt.Net.BCrypt.Verify.</para>
        /// </summary>
        /// <param name="password">Senha em formato texto.</param>
        /// <param name="hashedPassword">Senha criptografada.</param>
        /// <returns>Confirmação de senha.</returns>
        public static bool VerifyPassword(this string password, string hashedPassword)
        {
            // Expects a string made by CreatePasswordHash, which carries its own salt and cost.
            // Output of Encrypt is a different scheme and does not fit this check.
            return BCrypt.Net.BCrypt.Verify(password, hashedPassword);
        }
    }
}
