using System.Security.Cryptography;
using System.Text;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>Encrypts a secret, such as a password, before it leaves the IDE.</summary>
    public static class VSCryptoUtil
    {
        /// <summary>The text's UTF-8 bytes encrypted for the current user; null text gives null.</summary>
        public static void EncryptString(string text, out byte[] encrypted)
        {
            encrypted = text == null ? null
                : ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser);
        }
    }
}
