/*
 * Wraps AES.Encrypt and AES.Decrypt with a fixed salt, SHA1, 16 iterations, a fixed IV and a
 * 256-bit key, so callers pass only the text and the password. Null and empty text come back
 * unchanged, a null or empty password returns the text as it is, and any exception becomes null.
 */
using System;

/// <summary>
/// USER文本加密解密类
/// </summary>
public class UserAes
{
    /// <summary>
    /// 文本加密
    /// </summary>
    /// <param name="pwd">密码</param>
    /// <param name="ntext">待加密文本</param>
    /// <returns>加密后文本</returns>
    public static string Encrypt(string ntext, string pwd)
    {
        try
        {
            if (ntext == null)
            {
                return null;
            }
            else if (ntext == "")
            {
                return "";
            }
            else if (pwd == null || pwd=="")
            {
                return ntext;
            }
            else
            {
                // Decrypt must pass exactly these constants; if any of them changes, earlier
                // ciphertext no longer decrypts.
                return AES.Encrypt(ntext, pwd, "SALT_PLACEHOLDER", "SHA1", 16, "IV_PLACEHOLDER16", 256);
            }
        }
        catch (Exception)
        {
            return null;
        }
    }
    /// <summary>
    /// 文本解密
    /// </summary>
    /// <param name="pwd">密码</param>
    /// <param name="ntext">待解密文本</param>
    /// <returns>解密后文本</returns>
    public static string Decrypt(string ntext, string pwd)
    {
        try
        {
            if (ntext == null)
            {
                return null;
            }
            else if (ntext == "")
            {
                return "";
            }
            else if (pwd == null || pwd == "")
            {
                return ntext;
            }
            else
            {
                return AES.Decrypt(ntext, pwd, "SALT_PLACEHOLDER", "SHA1", 16, "IV_PLACEHOLDER16", 256);
            }
        }
        catch (Exception)
        {
            // Invalid Base64, or a padding error from a wrong password, ends here as null instead
            // of an exception.
            return null;
        }
    }
}
