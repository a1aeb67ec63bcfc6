/*
 * Static helpers for persisting objects and strings. Objects go through BinaryFormatter,
 * optionally wrapped in a Rijndael stream whose key and IV are the MD5 hashes of keyStr and ivStr.
 * Text and byte files, Base64 and MD5 hex strings have their own helpers. Because keyStr and ivStr
 * are shared static state, anything encrypted can be decrypted only while the same pair is set.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

//加密数据操作类
public class Encryption
{
    /// <summary>
    /// These strings are never used as key bytes directly. Each is hashed with MD5 into 16 bytes,
    /// giving a 128-bit key and an IV that matches Rijndael's 16-byte block.
    /// </summary>
    static string keyStr = "youkey";
    static string ivStr = "youriv";

    /// <summary>
    /// Changes only the strings, so every later encrypt or decrypt uses the new pair, while data
    /// produced under the old pair needs the old pair set again.
    /// </summary>
    public static void SetKey(string key, string iv) {
        keyStr = key;
        ivStr = iv;
    }
    /// <summary>
    /// 加密数据保存
    /// </summary>
    /// <param name="uFilename">文件路径</param>
    /// <param name="uTarget">可序列化的目标对象</param>
    public static void SaveEncryption(string uFilename, object uTarget)
    {
        // A new cipher and a new hash object are made on each call and the key is re-derived, so a
        // SetKey between calls takes effect at once. ASCII encoding turns non-ASCII key characters
        // into '?' before hashing.
        Rijndael rijndael = Rijndael.Create();
        MD5 md5 = MD5.Create();
        byte[] Key = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(keyStr));
        byte[] IV = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(ivStr));

        // FileMode.Create truncates an existing file, so an earlier save is replaced, not appended
        // to.
        FileStream fileStream = new FileStream(uFilename, FileMode.Create, FileAccess.Write, FileShare.None);
        CryptoStream encryptionStream = new CryptoStream(fileStream, rijndael.CreateEncryptor(Key, IV), CryptoStreamMode.Write);

        IFormatter formatter = new BinaryFormatter();
        formatter.Serialize(encryptionStream, uTarget);
        // The final padded block is written only when encryptionStream closes, so it must close
        // first. Closing it also closes fileStream, which makes the next Close a no-op.
        encryptionStream.Close();
        fileStream.Close();
    }
    /// <summary>
    /// 加密数据加载
    /// </summary>
    /// <param name="uFilename">文件路径</param>
    /// <returns>object，在调用自己根据具体对象进行转换</returns>
    public static object LoadDecryption(string uFilename)
    {

        // A missing file yields null, the same result the caller would see for a stored null
        // object.
        if (!File.Exists(uFilename))
        {
            return null;
        }

        IFormatter formatter = new BinaryFormatter();
        Rijndael rijndael = Rijndael.Create();
        MD5 md5 = MD5.Create();
        byte[] Key = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(keyStr));
        byte[] IV = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(ivStr));


        FileStream fileStream = new FileStream(uFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
        CryptoStream decryptionStream = new CryptoStream(fileStream, rijndael.CreateDecryptor(Key, IV), CryptoStreamMode.Read);

        object obj = null;
        // The finally closes the file even when Deserialize throws, for example on a wrong key
        // pair or corrupt data; the exception still reaches the caller.
        try
        {
            obj = formatter.Deserialize(decryptionStream);
            decryptionStream.Close();
        }
        finally
        {
            fileStream.Close();
        }

        return obj;
    }
    /// <summary>
    /// 序列化数据保存
    /// </summary>
    /// <param name="uFilename">文件路径</param>
    /// <param name="uTarget">可序列化的目标对象</param>
    public static void SaveSerialize(string uFilename, object uTarget)
    {
        // Writes unencrypted BinaryFormatter output, so files from this method and from
        // SaveEncryption cannot be read by each other's loader.
        Stream fileStream = new FileStream(uFilename, FileMode.Create, FileAccess.Write, FileShare.None);
        IFormatter formatter = new BinaryFormatter();
        formatter.Serialize(fileStream, uTarget);
        fileStream.Close();
    }
    /// <summary>
    ///  序列化数据加载
    /// </summary>
    /// <param name="uFilename">文件路径</param>
    /// <returns>object,其他需要做自己的转化</returns>
    public static object LoadDeserialize(string uFilename)
    {
        // Returns null for a missing file; any exception from Deserialize goes to the caller.
        if (!File.Exists(uFilename))
        {
            return null;
        }
        Stream fileStream = new FileStream(uFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
        IFormatter formatter = new BinaryFormatter();   //用二进制格式读取
        object obj = formatter.Deserialize(fileStream);
        fileStream.Close();

        return obj;
    }
    /// <summary>
    ///  FileSize,LastWriteTime,CreationTime
    /// </summary>
    public static string GetFileInfo(string uFilename)
    {
        // Returns length, last write time and creation time, both times in UTC and joined by
        // commas, with the dates formatted by the current culture. It also logs the local times,
        // and returns null when the file is absent.
        if (!File.Exists(uFilename))
        {
            return null;
        }
        FileInfo fileInfo = new FileInfo(uFilename);

        Debug.Log("Length:" + fileInfo.Length);
        Debug.Log("LastWriteTimeUtc:" + fileInfo.LastWriteTimeUtc + ",  LastWriteTime:" + fileInfo.LastWriteTime);
        Debug.Log("CreationTimeUtc:" + fileInfo.CreationTimeUtc + ",  CreationTime:" + fileInfo.CreationTime);
        return fileInfo.Length + "," + fileInfo.LastWriteTimeUtc + "," + fileInfo.CreationTimeUtc;
    }


    public static bool ExistsFile(string uFilename)
    {
        return File.Exists(uFilename);
    }
    /// <summary>
    /// A missing file is a no-op rather than an error.
    /// </summary>
    public static void DeleteFile(string uFilename)
    {
        FileInfo fileInfo = new FileInfo(uFilename);
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }
    }

    /// <summary>
    /// Deletes first, then writes the text through CreateText as UTF-8. Any exception returns
    /// false, and if writing fails after the delete, the old file is already gone.
    /// </summary>
    public static bool CreateFile(string uFilename, string info)
    {
        try
        {
            FileInfo fileInfo = new FileInfo(uFilename);
            if (fileInfo.Exists)
            {
                fileInfo.Delete();
            }
            StreamWriter streamWriter = fileInfo.CreateText();

            streamWriter.Write(info);
            streamWriter.Close();
            streamWriter.Dispose();
        }
        catch
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 以byte[]数据保存
    /// </summary>
    public static bool CreateFile(string uFilename, byte[] data)
    {
        // WriteAllBytes overwrites any existing file, and every exception is turned into false.
        try
        {
            File.WriteAllBytes(uFilename, data);

        }
        catch
        {
            return false;
        }
        return true;
    }
    /// <summary> 读取文本文件 </summary>
    public static string LoadFile(string uFilename)
    {
        // Null is returned only when opening fails; an exception from ReadToEnd is not caught
        // here.
        StreamReader streamReader = null;
        try
        {
            streamReader = File.OpenText(uFilename);
        }
        catch
        {
            return null;
        }
        string text = streamReader.ReadToEnd();
        streamReader.Close();
        streamReader.Dispose();
        return text;
    }

    /// <summary>
    /// 加密字符串
    /// </summary>
    public static string EncryptString(string Value)
    {
        // UTF-8 bytes are encrypted and Base64-encoded. With the default PKCS7 padding a 5-byte
        // input fills one 16-byte block, giving 24 Base64 characters, and an empty string also
        // gives one full padding block of 24 characters.
        Rijndael rijndael = Rijndael.Create();
        MD5 md5 = MD5.Create();
        byte[] Key = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(keyStr));
        byte[] IV = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(ivStr));


        MemoryStream memoryStream = new MemoryStream();
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(Value);
        CryptoStream encryptionStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(Key, IV), CryptoStreamMode.Write);

        encryptionStream.Write(toEncryptArray, 0, toEncryptArray.Length);
        // FlushFinalBlock writes the padding block. MemoryStream.ToArray still works after the
        // stream is closed, which is why the close can come first.
        encryptionStream.FlushFinalBlock();
        encryptionStream.Close();
        return Convert.ToBase64String(memoryStream.ToArray());
    }

    /// <summary>
    /// 解密字符串
    /// </summary>
    public static string DecryptString(string Value)
    {
        // Mirror of EncryptString. Invalid Base64 throws FormatException, and a wrong key pair can
        // fail the padding check at FlushFinalBlock.
        Rijndael rijndael = Rijndael.Create();
        MD5 md5 = MD5.Create();
        byte[] Key = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(keyStr));
        byte[] IV = md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(ivStr));

        MemoryStream memoryStream = new MemoryStream();
        byte[] toEncryptArray = Convert.FromBase64String(Value);
        // The decryptor runs in write mode, so the plaintext collects in memoryStream as the
        // ciphertext is written through it.
        CryptoStream decryptionStream = new CryptoStream(memoryStream, rijndael.CreateDecryptor(Key, IV), CryptoStreamMode.Write);

        decryptionStream.Write(toEncryptArray, 0, toEncryptArray.Length);
        decryptionStream.FlushFinalBlock();
        decryptionStream.Close();

        return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
    }

    /// <summary>
    /// MD5加密
    /// </summary>
    public static string Md5(string strText)
    {
        // The hash depends on Encoding.Default, so non-ASCII text may hash differently from a
        // UTF-8 digest. BitConverter gives dash-separated upper-case pairs, and these are stripped
        // and lower-cased into 32 hex characters.
        MD5 md5 = new MD5CryptoServiceProvider();
        return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(strText))).Replace("-", "").ToLower();
    }

    #region Base64
    /// <summary>  
    /// 文本 转为 base64编码的文本  
    /// </summary>  
    public static string EncodeBase64(string source, string encoding = "utf-8")
    {
        // The encoding is chosen by name, and an unknown name throws from GetEncoding. For
        // example, three UTF-8 bytes become four Base64 characters.
        byte[] bytes = System.Text.Encoding.GetEncoding(encoding).GetBytes(source);
        return Convert.ToBase64String(bytes);
    }

    /// <summary>  
    /// 解密base64编码的文本  
    /// </summary>  
    /// <param name="ciphertext">密文</param>  
    /// <returns>string 解密后的文本</returns>  
    public static string DecodeBase64(string ciphertext, string encoding = "utf-8")
    {
        // Must be decoded with the same encoding name that was used to encode, or the text comes
        // back garbled.
        var bytes = Convert.FromBase64String(ciphertext);
        return System.Text.Encoding.GetEncoding(encoding).GetString(bytes);
    }
    #endregion
}
