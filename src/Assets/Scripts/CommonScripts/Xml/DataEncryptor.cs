using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES encryption of the saved data files and of their names.
/// </summary>
public class DataEncryptor
{
    static readonly byte[] Key = Encoding.UTF8.GetBytes("12345678901234567890123456789012");

    static Aes CreateAes()
    {
        Aes aes = Aes.Create();
        aes.Key = Key;
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }

    public static string Encrypt(string toEncrypt)
    {
        using (Aes aes = CreateAes())
        {
            byte[] data = Encoding.UTF8.GetBytes(toEncrypt);
            byte[] result = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            return Convert.ToBase64String(result);
        }
    }

    /// <summary>
    /// Text that was not encrypted with this key decrypts to an empty string.
    /// </summary>
    public static string Decrypt(string toDecrypt)
    {
        try
        {
            using (Aes aes = CreateAes())
            {
                byte[] data = Convert.FromBase64String(toDecrypt);
                byte[] result = aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
                return Encoding.UTF8.GetString(result);
            }
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        catch (CryptographicException)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The encrypted form of a file name ('/' is not allowed in a file name).
    /// </summary>
    public static string GetEncryptedString(string fileName)
    {
        return Encrypt(fileName).Replace('/', '#');
    }
}
