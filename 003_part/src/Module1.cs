/*
 * Supplies the low-level helpers for the rest of the partial class: P/Invoke bindings to the C
 * runtime and kernel32, hex and case helpers for single characters, SHA-1 and MD5 routines that
 * work on raw context structs through fixed byte offsets, and an AES-128 block cipher with ECB and
 * CBC entry points. Each digest keeps its running length and partial-block buffer inside the
 * context it is given, so the calls must go in the order reset or init, then update, then final or
 * read-digest. The AES routines share the static State, Key and Iv pointers. An entry point sets
 * Key and runs KeyExpansion, though CBC skips this when key is null. Cipher or InvCipher then
 * transforms the 16 bytes that State points at.
 */
using System.Security;
using System.Runtime.InteropServices;
using System.Reflection;

[assembly: AssemblyVersion("1.0.7734.26989")]

internal unsafe partial class Module1
{
    /// <summary>
    /// Imports from the C runtime use cdecl and ANSI strings. SuppressUnmanagedCodeSecurity skips
    /// the per-call permission stack walk. SetLastError lets Marshal.GetLastWin32Error read the
    /// error left by each call.
    /// </summary>
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    extern internal static int toupper(int _C);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static void* memset(void* _Dst, int _Val, uint _Size);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static uint strlen(sbyte* _Str);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static void* memmove(void* _Dst, void* _Src, uint _Size);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static void* memcpy(void* _Dst, void* _Src, uint _Size);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static void* memchr(void* _Buf, int _Val, uint _MaxCount);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static int memcmp(void* _Buf1, void* _Buf2, uint _Size);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static int strncpy_s(sbyte* _Dst, uint _Size, sbyte* _Src, uint _Count);

    /// <summary>
    /// Kernel32 imports use the Winapi convention and return the raw BOOL. For CloseHandle, a
    /// nonzero result means success, and callers must test it themselves.
    /// </summary>
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = true)]
    unsafe extern internal static int CloseHandle(void* _HObject);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = true)]
    unsafe extern internal static int DeviceIoControl(void* _HDevice, uint _DWIoControlCode, void* _LpInBuffer, uint _NInBufferSize, void* _LpOutBuffer, uint _NOutBufferSize, uint* _LpBytesReturned, _OVERLAPPED* _LpOverlapped);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = true)]
    unsafe extern internal static int GetVolumeInformationA(sbyte* _LpRootPathName, sbyte* _LpVolumeNameBuffer, uint _NVolumeNameSize, uint* _LpVolumeSerialNumber, uint* _LpMaximumComponentLength, uint* _LpFileSystemFlags, sbyte* _LpFileSystemNameBuffer, uint _NFileSystemNameSize);

    /// <summary>
    /// The handle comes back as void*. Failure is INVALID_HANDLE_VALUE (all bits set), not null, so
    /// compare against that before using it.
    /// </summary>
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = true)]
    unsafe extern internal static void* CreateFileA(sbyte* _LpFileName, uint _DWDesiredAccess, uint _DWShareMode, _SECURITY_ATTRIBUTES* _LpSecurityAttributes, uint _DWCreationDisposition, uint _DWFlagsAndAttributes, void* _HTemplateFile);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static sbyte* strcat(sbyte* _Dst, sbyte* _Src);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static int fclose(_iobuf* _File);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static int fseek(_iobuf* _File, int _Offset, int _Origin);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static int ftell(_iobuf* _File);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static uint fread(void* _DstBuf, uint _ElementSize, uint _Count, _iobuf* _File);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static _iobuf* fopen(sbyte* _Filename, sbyte* _Mode);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    unsafe extern internal static sbyte* strcpy(sbyte* _Dst, sbyte* _Src);

    /// <summary>
    /// Rotates _Value left by _Shift bits, and bits shifted out of the top come back in at the
    /// bottom. For example, 0x80000001 rotated by 1 gives 0x00000003.
    /// </summary>
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    extern internal static uint _rotl(uint _Value, int _Shift);

    /// <summary>
    /// A source length of -1 makes the native side count up to and include the terminating null. A
    /// zero destination size returns the required size instead of converting.
    /// </summary>
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = true)]
    unsafe extern internal static int WideCharToMultiByte(uint _CodePage, uint _DWFlags, char* _LpWideCharStr, int _CchWideChar, sbyte* _LpMultiByteStr, int _CbMultiByte, sbyte* _LpDefaultChar, int* _LpUsedDefaultChar);

    /// <summary>
    /// Ends the whole process through the C runtime, so managed finally blocks still on the stack
    /// do not run.
    /// </summary>
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("msvcr100d.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = false)]
    extern internal static void exit(int _Code);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = true)]
    unsafe extern internal static int MultiByteToWideChar(uint _CodePage, uint _DWFlags, sbyte* _LpMultiByteStr, int _CbMultiByte, char* _LpWideCharStr, int _CchWideChar);

    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, BestFitMapping = false, SetLastError = true, ThrowOnUnmappableChar = true)]
    unsafe extern internal static void Sleep(uint _DWMilliseconds);

    /// <summary>
    /// Widens the sbyte to int and returns toupper's result; for example, 'f' (102) becomes 'F'
    /// (70).
    /// </summary>
    internal static unsafe int ToUpperChar(com.obberex.e.ToUpperCharFunctor* functor, sbyte value)
    {
        return toupper(value);
    }

    /// <summary>
    /// Maps '0'–'9' to 0–9 and 'A'–'F' to 10–15; for example, 'C' gives 67 - 65 + 10 = 12. Any
    /// other character takes the digit branch, so lowercase letters must be uppercased first: 'c'
    /// would give 99 - 48 = 51.
    /// </summary>
    internal static unsafe byte HexCharToNibble(com.obberex.e.HexCharToNibbleFunctor* functor, sbyte value)
    {
        if (value >= 'A' && value <= 'F')
        {
            return (byte)(value - 'A' + 10);
        }
        return (byte)(value - '0');
    }

    /// <summary>
    /// Same body as the overload above; only the functor pointer type differs.
    /// </summary>
    internal static unsafe int ToUpperChar(com.obberex.f.ToUpperCharFunctor* functor, sbyte value)
    {
        return toupper(value);
    }

    /// <summary>
    /// Same body as the first HexCharToNibble overload, keyed to this functor type.
    /// </summary>
    internal static unsafe byte HexCharToNibble(com.obberex.f.HexCharToNibbleFunctor* functor, sbyte value)
    {
        if (value >= 'A' && value <= 'F')
        {
            return (byte)(value - 'A' + 10);
        }
        return (byte)(value - '0');
    }

    /// <summary>
    /// Same body as the first ToUpperChar overload, keyed to this functor type.
    /// </summary>
    internal static unsafe int ToUpperChar(com.obberex.d.ToUpperCharFunctor* functor, sbyte value)
    {
        return toupper(value);
    }

    /// <summary>
    /// Same body as the first HexCharToNibble overload, keyed to this functor type.
    /// </summary>
    internal static unsafe byte HexCharToNibble(com.obberex.d.HexCharToNibbleFunctor* functor, sbyte value)
    {
        if (value >= 'A' && value <= 'F')
        {
            return (byte)(value - 'A' + 10);
        }
        return (byte)(value - '0');
    }

    /// <summary>
    /// Thin wrapper that passes the same pointer to MarshalStdString.
    /// </summary>
    internal static unsafe string ToManagedString(std.basic_string* str)
    {
        return MarshalStdString(str);
    }

    /// <summary>
    /// Writes the standard SHA-1 initial values into the five chaining words at byte offset 4.
    /// words[5] and words[6] sit at offsets 24 and 28 and hold the 64-bit bit count, which
    /// Sha1Update reads as count[0] (low) and count[1] (high).
    /// </summary>
    internal static unsafe void Sha1Reset(CSHA1* c)
    {
        uint* words = (uint*)((byte*)c + 4);
        words[0] = 0x67452301;
        words[1] = 0xEFCDAB89;
        words[2] = 0x98BADCFE;
        words[3] = 0x10325476;
        words[4] = 0xC3D2E1F0;
        words[5] = 0;
        words[6] = 0;
    }

    internal static unsafe void Sha1Update(CSHA1* c, byte* data, uint len)
    {
        byte* self = (byte*)c;
        uint* count = (uint*)(self + 24);
        uint i;
        // j is the number of bytes already waiting in the 64-byte buffer at offset 36: the bit
        // count divided by 8, modulo 64.
        uint j = (count[0] >> 3) & 63;
        // Adds len in bits to the low word. If the low word wrapped, it ends up smaller than the
        // amount added, so one is carried into the high word. len >> 29 then adds the bits of len
        // * 8 that did not fit in 32 bits.
        count[0] += len << 3;
        if (count[0] < (len << 3))
        {
            count[1]++;
        }
        count[1] += len >> 29;
        // When the buffered bytes plus len reach 64, the buffer is topped up to exactly 64 and
        // hashed, then whole blocks are hashed straight from data. For example, with j = 60 and
        // len = 10, 4 bytes complete the buffer, no whole block follows, and the other 6 bytes go
        // to the start of the buffer.
        if (j + len > 63)
        {
            i = 64 - j;
            memcpy(self + 36 + j, data, i);
            // Sha1Transform is given the chaining words at offset 4 and the 64-byte block to fold
            // into them.
            Sha1Transform(c, (uint*)(self + 4), self + 36);
            // i + 63 < len holds exactly when a full 64-byte block starts at data + i.
            for (; i + 63 < len; i += 64)
            {
                Sha1Transform(c, (uint*)(self + 4), data + i);
            }
            j = 0;
        }
        else
        {
            i = 0;
        }
        // Saves the leftover tail (under 64 bytes) for the next call. When nothing was hashed,
        // this appends all len bytes after the j bytes already buffered.
        memcpy(self + 36 + j, data + i, len - i);
    }

    /// <summary>
    /// Copies the 20 bytes at offset 100, just past the block buffer. Sha1Reset and Sha1Update
    /// never write this region.
    /// </summary>
    internal static unsafe void Sha1GetHash(CSHA1* c, byte* puDest)
    {
        memcpy(puDest, (byte*)c + 100, 20);
    }

    /// <summary>
    /// The additive constants of the MD5 compression, one per step 0–63, read by Md5Body.
    /// </summary>
    private static readonly uint[] Md5Constants =
    {
        3614090360, 3905402710, 606105819, 3250441966, 4118548399, 1200080426, 2821735955, 4249261313,
        1770035416, 2336552879, 4294925233, 2304563134, 1804603682, 4254626195, 2792965006, 1236535329,
        4129170786, 3225465664, 643717713, 3921069994, 3593408605, 38016083, 3634488961, 3889429448,
        568446438, 3275163606, 4107603335, 1163531501, 2850285829, 4243563512, 1735328473, 2368359562,
        4294588738, 2272392833, 1839030562, 4259657740, 2763975236, 1272893353, 4139469664, 3200236656,
        681279174, 3936430074, 3572445317, 76029189, 3654602809, 3873151461, 530742520, 3299628645,
        4096336452, 1126891415, 2878612391, 4237533241, 1700485571, 2399980690, 4293915773, 2240044497,
        1873313359, 4264355552, 2734768916, 1309151649, 4149444226, 3174756917, 718787259, 3951481745
    };

    /// <summary>
    /// Left-rotate amounts, four per round, chosen by (step / 16) * 4 + step % 4. For example, step
    /// 21 is round 1, position 1, so it rotates by 9.
    /// </summary>
    private static readonly int[] Md5Shifts = { 7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21 };

    /// <summary>
    /// Folds size bytes into the chaining values a–d held in words[2..5]. size must be a nonzero
    /// multiple of 64, because the do-while runs once before its test and stops only when size
    /// reaches exactly zero. Returns the pointer just past the last block; Md5Update uses it to
    /// find its leftover bytes.
    /// </summary>
    internal static unsafe void* Md5Body(MD5_CTX* ctx, void* data, uint size)
    {
        uint* words = (uint*)ctx;
        // Scratch space for the current block's 16 message words, at byte 88, after the 64-byte
        // input buffer at 24.
        uint* block = (uint*)((byte*)ctx + 88);
        byte* ptr = (byte*)data;
        uint a = words[2];
        uint b = words[3];
        uint c = words[4];
        uint d = words[5];
        do
        {
            uint savedA = a;
            uint savedB = b;
            uint savedC = c;
            uint savedD = d;
            for (int i = 0; i < 16; i++)
            {
                // Builds each word little-endian, so bytes 01 02 03 04 become 0x04030201 whatever
                // the host byte order.
                block[i] = ptr[i * 4] | (uint)ptr[i * 4 + 1] << 8 | (uint)ptr[i * 4 + 2] << 16 | (uint)ptr[i * 4 + 3] << 24;
            }
            for (int step = 0; step < 64; step++)
            {
                uint f;
                int index;
                // Each group of 16 steps has its own mixing function and word order. For example,
                // step 17 reads block[(1 + 85) % 16] = block[6], and step 35 reads block[(5 + 105)
                // % 16] = block[14].
                switch (step / 16)
                {
                    case 0:
                        f = d ^ (b & (c ^ d));
                        index = step;
                        break;
                    case 1:
                        f = c ^ (d & (b ^ c));
                        index = (1 + 5 * step) % 16;
                        break;
                    case 2:
                        f = b ^ c ^ d;
                        index = (5 + 3 * step) % 16;
                        break;
                    default:
                        f = c ^ (b | ~d);
                        index = (7 * step) % 16;
                        break;
                }
                uint sum = a + f + block[index] + Md5Constants[step];
                int shift = Md5Shifts[(step / 16) * 4 + step % 4];
                // Left rotation by shift. shift is always between 4 and 23, so neither C# shift
                // count is masked.
                uint rotated = (sum << shift) | (sum >> (32 - shift));
                // The registers move down one place, and the new b is the old b plus the rotated
                // sum.
                a = d;
                d = c;
                c = b;
                b = b + rotated;
            }
            // Adds the values from before this block, so each block builds on the previous result.
            a += savedA;
            b += savedB;
            c += savedC;
            d += savedD;
            ptr += 64;
            size -= 64;
        } while (size != 0);
        words[2] = a;
        words[3] = b;
        words[4] = c;
        words[5] = d;
        return ptr;
    }

    /// <summary>
    /// Sets the standard MD5 starting values for a–d in words[2..5]. It also zeroes the byte count,
    /// which is words[0] (low 29 bits) and words[1] (the rest).
    /// </summary>
    internal static unsafe void Md5Init(MD5_CTX* ctx)
    {
        uint* words = (uint*)ctx;
        words[2] = 0x67452301;
        words[3] = 0xEFCDAB89;
        words[4] = 0x98BADCFE;
        words[5] = 0x10325476;
        words[0] = 0;
        words[1] = 0;
    }

    internal static unsafe void Md5Update(MD5_CTX* ctx, void* data, uint size)
    {
        uint* words = (uint*)ctx;
        byte* buffer = (byte*)ctx + 24;
        uint savedLo = words[0];
        // words[0] keeps only 29 bits, so that Md5Final can shift it into a 32-bit bit count. The
        // masked sum falls below savedLo only when it crosses 2^29. For example, 0x1FFFFFF0 + 0x20
        // masks to 0x10, so words[1] grows by one.
        words[0] = (savedLo + size) & 0x1fffffff;
        if (words[0] < savedLo)
        {
            words[1]++;
        }
        words[1] += size >> 29;
        // used is the number of bytes from earlier calls still waiting in the buffer at byte 24.
        uint used = savedLo & 0x3f;
        if (used != 0)
        {
            uint available = 64 - used;
            // Too few bytes to fill the buffer: they are appended and the chaining values stay
            // unchanged.
            if (size < available)
            {
                memcpy(buffer + used, data, size);
                return;
            }
            memcpy(buffer + used, data, available);
            data = (byte*)data + available;
            size -= available;
            Md5Body(ctx, buffer, 64);
        }
        if (size >= 64)
        {
            // Hashes the largest multiple of 64 straight from the caller's data. The returned
            // pointer marks where the leftover bytes start.
            data = Md5Body(ctx, data, size & 0xffffffc0u);
            size &= 0x3f;
        }
        // Buffers the 0–63 remaining bytes; when size is 0, nothing is copied.
        memcpy(buffer, data, size);
    }

    /// <summary>
    /// Pads as MD5 requires: a 0x80 byte, then zeros up to byte 56, then the 64-bit bit count,
    /// little-endian, in bytes 56–63.
    /// </summary>
    internal static unsafe void Md5Final(byte* result, MD5_CTX* ctx)
    {
        uint* words = (uint*)ctx;
        byte* buffer = (byte*)ctx + 24;
        uint used = words[0] & 0x3f;
        buffer[used++] = 0x80;
        uint available = 64 - used;
        // With fewer than 8 bytes left after the marker, the length does not fit. This block is
        // zero-filled and hashed, and the length goes into a fresh block. For example, 57 buffered
        // bytes leave only 6 after the marker.
        if (available < 8)
        {
            memset(buffer + used, 0, available);
            Md5Body(ctx, buffer, 64);
            used = 0;
            available = 64;
        }
        memset(buffer + used, 0, available - 8);
        // Turns the byte count into a bit count. words[1] already counts in units of 2^29 bytes,
        // which is 2^32 bits, so it is the high word unchanged.
        words[0] <<= 3;
        for (int i = 0; i < 4; i++)
        {
            buffer[56 + i] = (byte)(words[0] >> (8 * i));
            buffer[60 + i] = (byte)(words[1] >> (8 * i));
        }
        Md5Body(ctx, buffer, 64);
        // Writes a, b, c and d in order, each low byte first, to form the 16-byte digest.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                result[i * 4 + j] = (byte)(words[2 + i] >> (8 * j));
            }
        }
        // Clears all 152 bytes of the context (counts, buffer, chaining values and scratch), so
        // Md5Init must run again before the context is reused.
        memset(ctx, 0, 152);
    }

    /// <summary>
    /// Uses only the low four bits, and 10–15 become lowercase letters. For example, 0x3B masks to
    /// 11, which gives 'b'.
    /// </summary>
    internal static sbyte NibbleToHexChar(byte value)
    {
        value = (byte)(value & 15);
        int c;
        if (value < 10)
        {
            c = value + '0';
        }
        else
        {
            c = value - 10 + 'a';
        }
        return (sbyte)c;
    }

    /// <summary>
    /// Replaces each of the 16 state bytes with GetSBoxValue of itself. Each byte is visited
    /// exactly once.
    /// </summary>
    internal static unsafe void SubBytes()
    {
        byte* state = (byte*)State;
        for (byte i = 0; i < 4; i++)
        {
            for (byte j = 0; j < 4; j++)
            {
                state[j * 4 + i] = GetSBoxValue(state[j * 4 + i]);
            }
        }
    }

    /// <summary>
    /// The state is column-major, so byte r + 4c is row r of column c. Row 1 (bytes 1, 5, 9, 13)
    /// moves left by one, and row 2 swaps opposite bytes. Row 3 moves left by three, which is right
    /// by one, and row 0 stays.
    /// </summary>
    internal static unsafe void ShiftRows()
    {
        byte* state = (byte*)State;
        byte temp = state[1];
        state[1] = state[5];
        state[5] = state[9];
        state[9] = state[13];
        state[13] = temp;
        temp = state[2];
        state[2] = state[10];
        state[10] = temp;
        temp = state[6];
        state[6] = state[14];
        state[14] = temp;
        temp = state[3];
        state[3] = state[15];
        state[15] = state[11];
        state[11] = state[7];
        state[7] = temp;
    }

    /// <summary>
    /// Multiplies by 2 in the AES field: shift left, and XOR in 0x1b if the top bit was set. For
    /// example, 0x80 gives 0x1b and 0x57 gives 0xae.
    /// </summary>
    internal static byte XTime(byte x)
    {
        return (byte)((x << 1) ^ (((x >> 7) & 1) * 0x1b));
    }

    /// <summary>
    /// Field multiplication: adds one XTime power of x for each set bit of y. Only bits 0–4 of y
    /// count, which covers 0x09, 0x0b, 0x0d and 0x0e. For example, y = 0x0b gives x ^ 2x ^ 8x.
    /// </summary>
    private static byte Multiply(byte x, byte y)
    {
        return (byte)(((y & 1) * x) ^
                      ((y >> 1 & 1) * XTime(x)) ^
                      ((y >> 2 & 1) * XTime(XTime(x))) ^
                      ((y >> 3 & 1) * XTime(XTime(XTime(x)))) ^
                      ((y >> 4 & 1) * XTime(XTime(XTime(XTime(x))))));
    }

    /// <summary>
    /// With all = b0^b1^b2^b3, the value b0 ^ all ^ 2(b0^b1) equals 2b0 ^ 3b1 ^ b2 ^ b3, which is
    /// the MixColumns row. The same identity, rotated, gives the other three bytes.
    /// </summary>
    internal static unsafe void MixColumns()
    {
        byte* state = (byte*)State;
        for (byte i = 0; i < 4; i++)
        {
            byte* column = state + i * 4;
            // first keeps the original byte 0, because column[0] is overwritten before the fourth
            // byte needs it.
            byte first = column[0];
            byte all = (byte)(column[0] ^ column[1] ^ column[2] ^ column[3]);
            byte tm = XTime((byte)(column[0] ^ column[1]));
            column[0] ^= (byte)(tm ^ all);
            tm = XTime((byte)(column[1] ^ column[2]));
            column[1] ^= (byte)(tm ^ all);
            tm = XTime((byte)(column[2] ^ column[3]));
            column[2] ^= (byte)(tm ^ all);
            tm = XTime((byte)(column[3] ^ first));
            column[3] ^= (byte)(tm ^ all);
        }
    }

    /// <summary>
    /// All four bytes are read before any write, because each output byte depends on all four
    /// inputs. The coefficient matrix is the inverse of the MixColumns matrix.
    /// </summary>
    internal static unsafe void InvMixColumns()
    {
        byte* state = (byte*)State;
        for (int i = 0; i < 4; i++)
        {
            byte* column = state + i * 4;
            byte a = column[0];
            byte b = column[1];
            byte c = column[2];
            byte d = column[3];
            column[0] = (byte)(Multiply(a, 0x0e) ^ Multiply(b, 0x0b) ^ Multiply(c, 0x0d) ^ Multiply(d, 0x09));
            column[1] = (byte)(Multiply(a, 0x09) ^ Multiply(b, 0x0e) ^ Multiply(c, 0x0b) ^ Multiply(d, 0x0d));
            column[2] = (byte)(Multiply(a, 0x0d) ^ Multiply(b, 0x09) ^ Multiply(c, 0x0e) ^ Multiply(d, 0x0b));
            column[3] = (byte)(Multiply(a, 0x0b) ^ Multiply(b, 0x0d) ^ Multiply(c, 0x09) ^ Multiply(d, 0x0e));
        }
    }

    /// <summary>
    /// Undoes SubBytes byte by byte through GetSBoxInvert.
    /// </summary>
    internal static unsafe void InvSubBytes()
    {
        byte* state = (byte*)State;
        for (byte i = 0; i < 4; i++)
        {
            for (byte j = 0; j < 4; j++)
            {
                state[j * 4 + i] = GetSBoxInvert(state[j * 4 + i]);
            }
        }
    }

    /// <summary>
    /// Undoes ShiftRows: row 1 moves right by one, row 2 swaps back, and row 3 moves left by one.
    /// </summary>
    internal static unsafe void InvShiftRows()
    {
        byte* state = (byte*)State;
        byte temp = state[13];
        state[13] = state[9];
        state[9] = state[5];
        state[5] = state[1];
        state[1] = temp;
        temp = state[2];
        state[2] = state[10];
        state[10] = temp;
        temp = state[6];
        state[6] = state[14];
        state[14] = temp;
        temp = state[3];
        state[3] = state[7];
        state[7] = state[11];
        state[11] = state[15];
        state[15] = temp;
    }

    /// <summary>
    /// The AES-128 round order: round key 0, nine full rounds, then a last round without MixColumns
    /// that uses round key 10.
    /// </summary>
    internal static void Cipher()
    {
        AddRoundKey(0);
        for (byte round = 1; round < 10; round++)
        {
            SubBytes();
            ShiftRows();
            MixColumns();
            AddRoundKey(round);
        }
        SubBytes();
        ShiftRows();
        AddRoundKey(10);
    }

    /// <summary>
    /// Runs the rounds from 10 down to 0. AddRoundKey comes before InvMixColumns in each middle
    /// round, mirroring Cipher.
    /// </summary>
    internal static void InvCipher()
    {
        AddRoundKey(10);
        for (byte round = 9; round > 0; round--)
        {
            InvShiftRows();
            InvSubBytes();
            AddRoundKey(round);
            InvMixColumns();
        }
        InvShiftRows();
        InvSubBytes();
        AddRoundKey(0);
    }

    /// <summary>
    /// Copies exactly one 16-byte block.
    /// </summary>
    internal static unsafe void BlockCopy(byte* output, byte* input)
    {
        for (byte i = 0; i < 16; i++)
        {
            output[i] = input[i];
        }
    }

    /// <summary>
    /// The block is encrypted in place in output after copying. The State and Key pointers are
    /// shared statics, so calls must not interleave across threads.
    /// </summary>
    internal static unsafe void AES128_ECB_encrypt(byte* input, byte* key, byte* output)
    {
        // Key expansion runs again on every call, then Cipher works directly on output through
        // State; input is left as it was.
        BlockCopy(output, input);
        State = (AesState*)output;
        Key = key;
        KeyExpansion();
        Cipher();
    }

    /// <summary>
    /// Mirrors AES128_ECB_encrypt but runs InvCipher, leaving the plaintext in output.
    /// </summary>
    internal static unsafe void AES128_ECB_decrypt(byte* input, byte* key, byte* output)
    {
        BlockCopy(output, input);
        State = (AesState*)output;
        Key = key;
        KeyExpansion();
        InvCipher();
    }

    /// <summary>
    /// XORs 16 bytes of buf with whatever Iv points at, so a CBC call must set Iv first.
    /// </summary>
    internal static unsafe void XorWithIv(byte* buf)
    {
        for (byte i = 0; i < 16; i++)
        {
            buf[i] ^= Iv[i];
        }
    }

    internal static unsafe void AES128_CBC_encrypt_buffer(byte* output, byte* input, uint length, byte* key, byte* iv)
    {
        // The number of trailing bytes after the whole blocks. For example, length 40 gives two
        // whole blocks and 8 bytes left.
        byte remainders = (byte)(length % 16);
        memcpy(output, input, length < 16 ? length : 16);
        State = (AesState*)output;
        if (key != null)
        {
            Key = key;
            KeyExpansion();
        }
        // A null iv keeps Iv from the previous call. After encryption that is the last ciphertext
        // block, so chaining continues across calls.
        if (iv != null)
        {
            Iv = iv;
        }
        // Whole blocks only; a last partial block is padded with zeros below.
        for (uint i = 0; i < length - remainders; i += 16)
        {
            // Plaintext is XORed with Iv in place, so the caller's input buffer ends up holding
            // the XORed bytes.
            XorWithIv(input);
            BlockCopy(output, input);
            State = (AesState*)output;
            Cipher();
            // Iv now points at the ciphertext just written into output; nothing is copied.
            Iv = output;
            input += 16;
            output += 16;
        }
        if (remainders != 0)
        {
            // The tail is zero-filled to 16 bytes and encrypted, so output needs room for a whole
            // block. For example, 40 input bytes yield 48 output bytes. Iv is not moved past this
            // block.
            memcpy(output, input, remainders);
            memset(output + remainders, 0, (uint)(16 - remainders));
            XorWithIv(output);
            State = (AesState*)output;
            Cipher();
        }
    }

    internal static unsafe void AES128_CBC_decrypt_buffer(byte* output, byte* input, uint length, byte* key, byte* iv)
    {
        byte remainders = (byte)(length % 16);
        memcpy(output, input, length < 16 ? length : 16);
        State = (AesState*)output;
        if (key != null)
        {
            Key = key;
            KeyExpansion();
        }
        if (iv != null)
        {
            Iv = iv;
        }
        // Decrypts each whole block into output, then XORs it with the previous ciphertext block.
        for (uint i = 0; i < length - remainders; i += 16)
        {
            BlockCopy(output, input);
            State = (AesState*)output;
            InvCipher();
            XorWithIv(output);
            // Iv points at the input block just consumed. That block stays intact only because
            // decryption writes to output, so input and output must be separate buffers.
            Iv = input;
            input += 16;
            output += 16;
        }
        // A trailing partial block is zero-filled, decrypted, and XORed with the Iv left by the
        // loop.
        if (remainders != 0)
        {
            memcpy(output, input, remainders);
            memset(output + remainders, 0, (uint)(16 - remainders));
            State = (AesState*)output;
            InvCipher();
            XorWithIv(output);
        }
    }
}
