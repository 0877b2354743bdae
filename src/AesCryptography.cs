/*
 * Encrypts and decrypts byte arrays with AES-256 in CBC mode with PKCS7 padding, using one fixed
 * key and IV held in static fields. Each call builds its own Aes object through CreateAes and
 * disposes it, so the two methods share no changing state, and a failed decryption reaches the
 * caller as a FormatException.
 */
using System;
using System.Security.Cryptography;

//====//====//====//
// セーブデータの暗号化(AES-256 CBC、PKCS7パディング)
//
public class AesCryptography
{
    // 暗号鍵 (32バイト)
    private static readonly byte[] AesKey = new byte[]
    {
        0x6B, 0x74, 0x30, 0x65, 0x76, 0x2D, 0x31, 0x6D, 0x30, 0x3D, 0x67, 0x23, 0x15, 0x5B, 0xAE, 0x1F,
        0xF6, 0x19, 0x51, 0xDB, 0x08, 0x81, 0x27, 0xD8, 0x04, 0x12, 0xC3, 0x75, 0xCA, 0x3A, 0xE8, 0x36
    };

    // 初期化ベクトル (16バイト)
    private static readonly byte[] AesIV = new byte[]
    {
        0x50, 0x44, 0x41, 0x54, 0x41, 0x2E, 0x62, 0x69, 0x6E, 0x7C, 0x3D, 0xA8, 0x15, 0xE2, 0x64, 0xB9
    };

    //====//====//====//
    // 暗号化するよ
    //
    public byte[] Encrypt(byte[] src)
    {
        using (Aes aes = CreateAes())
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            // PKCS7 always adds 1 to 16 bytes, so a 20-byte input comes out as 32 bytes, a 32-byte
            // input as 48, and an empty input as 16.
            return encryptor.TransformFinalBlock(src, 0, src.Length);
        }
    }

    //====//====//====//
    // 復号するよ。復号できないデータは FormatException (呼び出し側で初期化する)
    //
    public byte[] Decrypt(byte[] src)
    {
        try
        {
            using (Aes aes = CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                // A wrong key, or data that is truncated or not a multiple of 16 bytes, fails here
                // with a CryptographicException.
                return decryptor.TransformFinalBlock(src, 0, src.Length);
            }
        }
        catch (CryptographicException e)
        {
            // The original exception is kept as the inner exception.
            throw new FormatException("Decrypt failed: " + e.Message, e);
        }
    }

    private Aes CreateAes()
    {
        Aes aes = Aes.Create();
        aes.KeySize = 256;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.Key = AesKey;
        aes.IV = AesIV;
        return aes;
    }
}
