/*
 * Encrypt turns a UTF-8 string into Base64 ciphertext with Rijndael in CBC mode, and Decrypt turns
 * that Base64 text back into UTF-8. Both build the key by passing the passphrase, ASCII salt, hash
 * name and iteration count to PasswordDeriveBytes and taking keySize / 8 bytes, so a keySize of
 * 256 gives a 32-byte key. The IV is the ASCII bytes of initVector and must match the 16-byte
 * block size. A round trip only works when every parameter other than the text is identical on
 * both sides.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

/// <summary>
/// Aes加密与解密类
/// </summary>
public class AES
{
    /// <summary>
    /// Aes 加密
    /// </summary>
    /// <param name="plainText">需要加密的原字符串(不可为null或者''空)</param>
    /// <param name="passPhrase">密码</param>
    /// <param name="saltValue">加盐值</param>
    /// <param name="hashAlgorithm">Hash加密算法(MD5,SHA1)</param>
    /// <param name="passwordIterations">用于产生密码散列的迭代</param>
    /// <param name="initVector">长度为16字符的initVec串(长度必须是16)</param>
    /// <param name="keySize">密钥的密钥大小，以位为单位</param>
    /// <returns>返回Aes加密串</returns>
    public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
    {
        //以BIT数据类型保存initVector参数
        byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
        //以BIT数据类型保存加盐值参数
        byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);
        //以BIT数据类型保存要加密的原串值
        byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

        //为passPhrase 、 saltValue、hashAlgorithm、 passwordIterations参数实例化一个密钥派生函数的类
        PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

        //密钥大小，以位为单位  计算出密钥
        byte[] keyBytes = password.GetBytes(keySize / 8);

        //实例化“Aes”加密算法的管理类的实例
        RijndaelManaged symmetricKey = new RijndaelManaged();

        //将加密模式设置为密码块链模式
        symmetricKey.Mode = CipherMode.CBC;

        //获取在指定的key和初始化向量情况下的密钥BIT型加密码
        ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

        //实例化一个MemoryStream对象(用于在内存中包含流数据)
        MemoryStream memoryStream = new MemoryStream();

        //用MemoryStrem对象实例化“CryptoStrem” 用于将数据流链接到加密转换
        CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

        //将一个位入的字节块写入当前流，将此流的当前位置提升写入的字节数
        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

        //强制将数据流剩余所有数据一次性写入底层设备，并清除所有的缓冲区
        cryptoStream.FlushFinalBlock();

        //读取内存流并将其内容写入到数组
        byte[] cipherTextBytes = memoryStream.ToArray();

        //关闭当前流并释放与之关联的所有资源
        memoryStream.Close();
        // The ciphertext was copied out by ToArray before either stream is closed, so closing them
        // here does not change the returned bytes.
        cryptoStream.Close();

        //将得到的加密字符串转换为字符串
        string cipherText = Convert.ToBase64String(cipherTextBytes);

        // With the default PKCS7 padding the output is always a whole number of 16-byte blocks: a
        // 16-byte plaintext grows to 32 bytes, which Base64 writes as 44 characters.
        return cipherText;
    }

    /// <summary>
    ///  Aes 解密
    /// </summary>
    /// <param name="cipherText">Aes加密后的字符串(不可为null或者''空)</param>
    /// <param name="passPhrase">密码</param>
    /// <param name="saltValue">加盐值</param>
    /// <param name="hashAlgorithm">Hash加密算法(MD5,SHA1)</param>
    /// <param name="passwordIterations">用于产生密码散列的迭代</param>
    /// <param name="initVector">长度为16字符的initVec串(长度必须是16)</param>
    /// <param name="keySize">密钥的密钥大小，以位为单位</param>
    /// <returns>返回解密后的字符串</returns>
    public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
    {
        //以BIT数据类型保存initVector参数
        byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);

        //以BIT数据类型保存加盐值参数
        byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);
        //以BIT数据类型保存要解密的Aes加密后的字符串
        byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

        //为passPhrase 、 saltValue、hashAlgorithm、 passwordIterations参数实例化一个密钥派生函数的类
        PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

        //密钥大小，以位为单位  计算出密钥
        byte[] keyBytes = password.GetBytes(keySize / 8);

        //实例化“Aes”加密算法的管理类的实例
        RijndaelManaged symmetricKey = new RijndaelManaged();

        //将加密模式设置为密码块链模式
        symmetricKey.Mode = CipherMode.CBC;

        //获取在指定的key和初始化向量情况下的密钥BIT型解密码
        ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

        //实例化一个MemoryStream对象并使用cipherTextBytes参数来实例化这个对象
        MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

        //用MemoryStrem对象实例化“CryptoStrem”
        CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

        //声明保存解密二进制流的长度
        byte[] plainTextBytes = new byte[cipherTextBytes.Length];

        //声明保存解密后的数据流长度(Read可能只返回部分数据，读到流结束为止)
        int decryptedByteCount = 0;
        // The buffer is sized to the ciphertext length because removing the padding only shrinks
        // the data; decryptedByteCount tracks how much of the buffer holds real plaintext.
        int readCount;
        // Read may return fewer bytes than asked for, so it is called until it returns 0. For 32
        // cipher bytes from a 16-byte plaintext, the loop ends with a count of 16. A padding
        // mismatch caused by wrong parameters can raise a CryptographicException here.
        while ((readCount = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
        {
            decryptedByteCount += readCount;
        }

        //关闭MemoryStrem流
        memoryStream.Close();
        //关闭CryptoStream流
        cryptoStream.Close();

        //将解密后的流转换为成数组并将他转换成解密后的字符串
        string plainTextString = System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

        // Only the first decryptedByteCount bytes are decoded, so the unused zero tail of the
        // buffer never reaches the string.
        return plainTextString;
    }
}
