/*
 * Turns the encrypted session code returned by the server into the token sent with later requests.
 * The base64 code is decoded, AES-decrypted in ECB mode without padding under a fixed embedded
 * key, and re-encoded as base64 to become ClientAuthToken.
 */
using System;
using System.Security.Cryptography;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Exceptions;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Authentication
{
    public class QuaveRenClientAuthContext
    {
        public string ClientAuthToken { get; private set; }

        private static readonly byte[] ClientSecret = Convert.FromBase64String("UEsHG2RGI5qNJFWcM4OUEt==");
        
        /// <summary>
        /// A null or empty code leaves the current token unchanged. Any decode or decrypt failure
        /// is rethrown as a REST exception with the original as inner exception.
        /// </summary>
        public void SetTokenByEncryptedSessionCode(string base64RequestCode)
        {
            if (string.IsNullOrEmpty(base64RequestCode))
            {
                return;
            }

            try
            {
                ClientAuthToken = DecryptBase64(base64RequestCode);
            }
            catch (Exception e)
            {
                throw new QuaveRenClientRestException("Invalid session code received", e);
            }
        }

        public string DecryptBase64(string input)
        {
            return Convert.ToBase64String(Decrypt(Convert.FromBase64String(input)));
        }
        
        /// <summary>
        /// With PaddingMode.None the input must be a whole number of 16-byte AES blocks, otherwise
        /// TransformFinalBlock throws; the output has the same length as the input.
        /// </summary>
        public byte[] Decrypt(byte[] input)
        {
            using (AesManaged aes = new AesManaged
            {
                Key = ClientSecret,
                Padding = PaddingMode.None,
                Mode = CipherMode.ECB
            })
            {
                ICryptoTransform transform = aes.CreateDecryptor();
                return transform.TransformFinalBlock(input, 0, input.Length);
            }
        }
    }
}
