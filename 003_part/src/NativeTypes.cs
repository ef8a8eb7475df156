using System.Runtime.InteropServices;

// The native types that Module1 uses, laid out as its functions read them.

internal struct _iobuf
{
}

internal struct _OVERLAPPED
{
}

internal struct _SECURITY_ATTRIBUTES
{
}

/// <summary>
/// SHA-1 context: five state words at 4, the 64-bit bit count at 24, the block buffer at 36 and
/// the digest at 100.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 120)]
internal unsafe struct CSHA1
{
    [FieldOffset(4)] internal fixed uint m_state[5];
    [FieldOffset(24)] internal fixed uint m_count[2];
    [FieldOffset(36)] internal fixed byte m_buffer[64];
    [FieldOffset(100)] internal fixed byte m_digest[20];
}

/// <summary>
/// MD5 context: the byte count in two words, a to d, the 64-byte buffer, and the current block
/// decoded as sixteen words; 152 bytes in all.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct MD5_CTX
{
    internal uint lo, hi, a, b, c, d;
    internal fixed byte buffer[64];
    internal fixed uint block[16];
}

/// <summary>
/// The 16-byte AES state.
/// </summary>
internal unsafe struct AesState
{
    internal fixed byte state[16];
}

namespace std
{
    /// <summary>
    /// The C++ std::string: the text stands in _Bx while its capacity is under 16, otherwise _Bx
    /// holds a pointer to it.
    /// </summary>
    internal unsafe struct basic_string
    {
        internal fixed sbyte _Bx[16];
        internal nuint _Mysize;
        internal nuint _Myres;
    }
}

// The functors passed to ToUpperChar and HexCharToNibble; they hold nothing.
namespace com.obberex.d
{
    internal struct ToUpperCharFunctor
    {
    }

    internal struct HexCharToNibbleFunctor
    {
    }
}

namespace com.obberex.e
{
    internal struct ToUpperCharFunctor
    {
    }

    internal struct HexCharToNibbleFunctor
    {
    }
}

namespace com.obberex.f
{
    internal struct ToUpperCharFunctor
    {
    }

    internal struct HexCharToNibbleFunctor
    {
    }
}
