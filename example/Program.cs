using System;
using System.Text;
using Com.Obberex.FacePay;

/// <summary>
/// Builds the terminal's Pay command for the amount on the command line, then prints the MD5 of
/// its content and an AES-128 ECB round trip of that content as one block.
/// </summary>
internal static unsafe class Example
{
    private static string Hex(byte* bytes, int length)
    {
        var text = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            text.Append(bytes[i].ToString("x2"));
        }
        return text.ToString();
    }

    private static void Main(string[] args)
    {
        DragonFlyCommand pay = DragonFlyCommandFactory.Pay(args.Length > 0 ? args[0] : "0.01");
        Console.WriteLine("command: " + pay.MessageType + " " + pay.Content);

        byte[] content = Encoding.UTF8.GetBytes(pay.Content);
        MD5_CTX context;
        byte* digest = stackalloc byte[16];
        fixed (byte* data = content)
        {
            Module1.Md5Init(&context);
            Module1.Md5Update(&context, data, (uint)content.Length);
            Module1.Md5Final(digest, &context);
        }
        Console.WriteLine("md5: " + Hex(digest, 16));

        byte* key = stackalloc byte[16];
        byte* block = stackalloc byte[16];
        byte* cipher = stackalloc byte[16];
        byte* plain = stackalloc byte[16];
        for (int i = 0; i < 16; i++)
        {
            key[i] = (byte)i;
            block[i] = i < content.Length ? content[i] : (byte)0;
        }
        Module1.AES128_ECB_encrypt(block, key, cipher);
        Module1.AES128_ECB_decrypt(cipher, key, plain);
        Console.WriteLine("aes-128 ecb, key 000102...0f: " + Hex(block, 16) + " -> " + Hex(cipher, 16) + " -> " + Hex(plain, 16));
    }
}
