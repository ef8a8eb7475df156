/*
 * Tests the Module1 routines through raw pointers against standard test vectors: MD5 fed whole and
 * in uneven slices, AES-128 in ECB and CBC mode, SHA-1 block updates read straight from the
 * context's state words, hex digit conversion, and reading a std::basic_string into a managed
 * string. Byte arrays are pinned with fixed only for the length of each call, and contexts are
 * stack structs whose address is taken directly.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public unsafe class PartTests
{
    /// <summary>
    /// Parses two hex digits per byte; an odd trailing digit is dropped because Length / 2 rounds
    /// down, so "0a1" gives the single byte 0x0a.
    /// </summary>
    private static byte[] Bytes(string hex)
    {
        return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
    }

    private static string Hex(byte[] bytes)
    {
        return string.Concat(bytes.Select(b => b.ToString("x2")));
    }

    /// <summary>
    /// Runs Md5Init, one Md5Update per slice of pieceSize bytes with a shorter last slice, then
    /// Md5Final. For the 80-digit text and pieceSize 63, the calls take 63 and then 17 bytes, so
    /// the second call completes a 64-byte block and leaves 16 bytes for Md5Final.
    /// </summary>
    private static string Md5(string text, int pieceSize)
    {
        byte[] data = Encoding.ASCII.GetBytes(text);
        var digest = new byte[16];
        MD5_CTX context;
        Module1.Md5Init(&context);
        // For the empty string the loop never runs, so the digest comes from Md5Final alone.
        fixed (byte* start = data)
        {
            for (int offset = 0; offset < data.Length; offset += pieceSize)
            {
                Module1.Md5Update(&context, start + offset, (uint)Math.Min(pieceSize, data.Length - offset));
            }
        }
        fixed (byte* result = digest)
        {
            Module1.Md5Final(result, &context);
        }
        return Hex(digest);
    }

    [Theory]
    [InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
    [InlineData("a", "0cc175b9c0f1b6a831c399e269772661")]
    [InlineData("abc", "900150983cd24fb0d6963f7d28e17f72")]
    [InlineData("message digest", "f96b697d7cb7938d525a2f31aaf161d0")]
    [InlineData("abcdefghijklmnopqrstuvwxyz", "c3fcd3d76192e4007dfb496cca67e13b")]
    [InlineData("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", "d16d604df7ca152656fd5eb070dd5976")]
    [InlineData("12345678901234567890123456789012345678901234567890123456789012345678901234567890", "57edf4a22be3c955ac49da2e2107b67a")]
    public void Md5MatchesRfc1321WholeAndInPieces(string text, string digest)
    {
        Assert.Equal(digest, Md5(text, Math.Max(text.Length, 1)));
        // Slices of 7 and 63 bytes cut the text at offsets that do not line up with 64-byte
        // blocks, so the digest must not depend on how the input is split.
        Assert.Equal(digest, Md5(text, 7));
        Assert.Equal(digest, Md5(text, 63));
    }

    [Fact]
    public void AesEcbMatchesFips197()
    {
        byte[] key = Bytes("000102030405060708090a0b0c0d0e0f");
        byte[] plain = Bytes("00112233445566778899aabbccddeeff");
        var cipher = new byte[16];
        var back = new byte[16];
        fixed (byte* k = key, p = plain, c = cipher, b = back)
        {
            Module1.AES128_ECB_encrypt(p, k, c);
            Module1.AES128_ECB_decrypt(c, k, b);
        }
        Assert.Equal("69c4e0d86a7b0430d8cdb78070b4c55a", Hex(cipher));
        Assert.Equal(Hex(plain), Hex(back));
    }

    private const string CbcKey = "2b7e151628aed2a6abf7158809cf4f3c";
    private const string CbcIv = "000102030405060708090a0b0c0d0e0f";
    private const string CbcPlain = "6bc1bee22e409f96e93d7e117393172aae2d8a571e03ac9c9eb76fac45af8e51"
        + "30c81c46a35ce411e5fbc1191a0a52eff69f2445df4f9b17ad2b417be66c3710";
    private const string CbcCipher = "7649abac8119b246cee98e9b12e9197d5086cb9b507219ee95db113a917678b2"
        + "73bed6b8e3c1743b7116e69e222295163ff1caa1681fac09120eca307586e1a7";

    /// <summary>
    /// Runs the 64-byte SP 800-38A message in two calls of 32 bytes; the second passes no key and
    /// no iv, so it goes on with the chain of the first.
    /// </summary>
    private static string Cbc(bool encrypt, string input)
    {
        byte[] key = Bytes(CbcKey);
        byte[] iv = Bytes(CbcIv);
        byte[] data = Bytes(input);
        var output = new byte[64];
        fixed (byte* k = key, v = iv, i = data, o = output)
        {
            if (encrypt)
            {
                Module1.AES128_CBC_encrypt_buffer(o, i, 32, k, v);
                // The second half goes to o + 32 with a null key and iv; the 64 bytes only match
                // the standard ciphertext if this call carries on from the last block of the first
                // call.
                Module1.AES128_CBC_encrypt_buffer(o + 32, i + 32, 32, null, null);
            }
            else
            {
                Module1.AES128_CBC_decrypt_buffer(o, i, 32, k, v);
                Module1.AES128_CBC_decrypt_buffer(o + 32, i + 32, 32, null, null);
            }
        }
        return Hex(output);
    }

    [Fact]
    public void AesCbcMatchesSp80038aAndChainsAcrossCalls()
    {
        Assert.Equal(CbcCipher, Cbc(true, CbcPlain));
        Assert.Equal(CbcPlain, Cbc(false, CbcCipher));
    }

    /// <summary>
    /// 20 bytes: a whole block, then 4 bytes that go in a last block padded with zeros. Nothing is
    /// written past those two blocks.
    /// </summary>
    [Fact]
    public void AesCbcPadsAPartialLastBlockWithZeros()
    {
        var aes = new AesManaged { Key = Bytes(CbcKey), IV = Bytes(CbcIv), Padding = PaddingMode.Zeros };
        byte[] plain = Bytes(CbcPlain), cipher = Bytes(CbcCipher), encrypted = new byte[64], decrypted = new byte[64];
        // AesManaged with zero padding is the reference: 20 input bytes become two blocks, 32
        // bytes of output.
        byte[] expectedCipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, 20);
        // The decrypt reference is the first 20 ciphertext bytes followed by 12 zeros, which is
        // what Module1 must decrypt when it is given 20 bytes.
        byte[] expectedPlain = aes.CreateDecryptor().TransformFinalBlock(cipher.Take(20).Concat(new byte[12]).ToArray(), 0, 32);
        fixed (byte* k = Bytes(CbcKey), v = Bytes(CbcIv), p = plain, c = cipher, e = encrypted, d = decrypted)
        {
            Module1.AES128_CBC_encrypt_buffer(e, p, 20, k, v);
            Module1.AES128_CBC_decrypt_buffer(d, c, 20, k, v);
        }
        // The 64 zero digits are the last 32 bytes of the 64-byte buffer, which must stay
        // untouched.
        Assert.Equal(Hex(expectedCipher) + new string('0', 64), Hex(encrypted));
        Assert.Equal(Hex(expectedPlain) + new string('0', 64), Hex(decrypted));
    }

    /// <summary>
    /// Feeds already padded bytes in the given slices and returns the five state words as hex, with
    /// no finishing step. The words therefore equal the digest only for a message padded by Padded,
    /// and the slices must not add up to more than the message.
    /// </summary>
    private static string Sha1State(byte[] message, params int[] pieces)
    {
        CSHA1 context;
        Module1.Sha1Reset(&context);
        fixed (byte* data = message)
        {
            int offset = 0;
            foreach (int piece in pieces)
            {
                Module1.Sha1Update(&context, data + offset, (uint)piece);
                offset += piece;
            }
        }
        var words = new string[5];
        for (int i = 0; i < 5; i++)
        {
            words[i] = context.m_state[i].ToString("x8");
        }
        return string.Join(" ", words);
    }

    /// <summary>
    /// The message with its SHA-1 padding: 0x80, zeros, and the bit length in the last 8 bytes.
    /// </summary>
    private static byte[] Padded(string text, int length)
    {
        var block = new byte[length];
        Encoding.ASCII.GetBytes(text).CopyTo(block, 0);
        block[text.Length] = 0x80;
        // Only the last two bytes get the length, which is enough for texts up to 8191 bytes. For
        // "abc", 24 bits gives 0x00 and 0x18; for the 56-character text, 448 bits gives 0x01 and
        // 0xC0.
        block[length - 2] = (byte)(text.Length * 8 >> 8);
        block[length - 1] = (byte)(text.Length * 8);
        return block;
    }

    [Fact]
    public void Sha1BlocksRunIntoTheStateWords()
    {
        Assert.Equal("a9993e36 4706816a ba3e2571 7850c26c 9cd0d89d", Sha1State(Padded("abc", 64), 64));
        // 56 characters plus 0x80 leave no room for the 8 length bytes in one block, so the
        // message takes 128 bytes. The slices 10, 60 and 58 cross the block boundary at byte 64
        // partway through the second call.
        Assert.Equal("84983e44 1c3bd26e baae4aa1 f95129e5 e54670f1",
            Sha1State(Padded("abcdbcdecdefdefgefghfghighijhijkijkljklmklmnlmnomnopnopq", 128), 10, 60, 58));

        CSHA1 context;
        var digest = new byte[20];
        for (int i = 0; i < 20; i++)
        {
            // Only m_digest is filled, so Sha1GetHash must copy these 20 bytes out unchanged.
            context.m_digest[i] = (byte)(i + 1);
        }
        fixed (byte* result = digest)
        {
            Module1.Sha1GetHash(&context, result);
        }
        Assert.Equal(Enumerable.Range(1, 20).Select(i => (byte)i), digest);
    }

    [Fact]
    public void HexCharactersRoundTripThroughUpperCase()
    {
        for (byte nibble = 0; nibble < 16; nibble++)
        {
            // NibbleToHexChar gives lowercase digits, as the x format does; each digit is
            // upper-cased and read back to its nibble, so 10 goes "a" to "A" to 10.
            sbyte hex = Module1.NibbleToHexChar(nibble);
            Assert.Equal(nibble.ToString("x"), ((char)hex).ToString());
            sbyte upper = (sbyte)Module1.ToUpperChar((com.obberex.e.ToUpperCharFunctor*)null, hex);
            Assert.Equal(nibble, Module1.HexCharToNibble((com.obberex.e.HexCharToNibbleFunctor*)null, upper));
        }
    }

    [Fact]
    public void ToManagedStringReadsTheShortAndTheLongForm()
    {
        // In the short form the text sits in _Bx itself and the capacity _Myres is 15; only 9
        // bytes are copied, and _Mysize says how many of them count.
        std.basic_string shortForm;
        byte[] text = Encoding.ASCII.GetBytes("pay 12.50");
        Marshal.Copy(text, 0, (IntPtr)shortForm._Bx, text.Length);
        shortForm._Mysize = (nuint)text.Length;
        shortForm._Myres = 15;
        Assert.Equal("pay 12.50", Module1.ToManagedString(&shortForm));

        const string longText = "a string longer than the sixteen bytes held in place";
        IntPtr buffer = Marshal.StringToHGlobalAnsi(longText);
        // In the long form the first bytes of _Bx hold a pointer to the text, here an unmanaged
        // copy longer than 15 characters, and the capacity equals its length.
        std.basic_string longForm;
        *(IntPtr*)longForm._Bx = buffer;
        longForm._Mysize = (nuint)longText.Length;
        longForm._Myres = (nuint)longText.Length;
        Assert.Equal(longText, Module1.ToManagedString(&longForm));
        // Freed only after ToManagedString has returned, since longForm points into this memory.
        Marshal.FreeHGlobal(buffer);
    }
}
