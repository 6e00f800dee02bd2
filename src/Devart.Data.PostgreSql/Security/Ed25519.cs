using System;
using System.Numerics;

namespace Devart.Cryptography.Ed
{
    // The numbers of edwards25519 (RFC 8032): the field prime p = 2^255 - 19, the group order L and the curve constant d.
    internal static class EdMath
    {
        public static readonly BigInteger P = BigInteger.Pow(2, 255) - 19;
        public static readonly BigInteger L = BigInteger.Pow(2, 252) + BigInteger.Parse("27742317777372353535851937790883648493");
        public static readonly BigInteger D = Mod(-121665 * Inverse(121666));
        public static readonly BigInteger SqrtMinusOne = BigInteger.ModPow(2, (P - 1) / 4, P);

        public static BigInteger Mod(BigInteger value)
        {
            BigInteger r = value % P;
            return r.Sign < 0 ? r + P : r;
        }

        public static BigInteger Inverse(BigInteger value)
        {
            return BigInteger.ModPow(Mod(value), P - 2, P);
        }

        // A little-endian unsigned number of count bytes.
        public static BigInteger Scalar(byte[] bytes, int offset, int count)
        {
            byte[] little = new byte[count + 1];
            Buffer.BlockCopy(bytes, offset, little, 0, count);
            return new BigInteger(little);
        }

        // value (0 <= value < 2^256) as 32 little-endian bytes.
        public static byte[] ToBytes32(BigInteger value)
        {
            byte[] little = value.ToByteArray();
            byte[] result = new byte[32];
            Buffer.BlockCopy(little, 0, result, 0, Math.Min(32, little.Length));
            return result;
        }
    }

    // A point of edwards25519 in extended coordinates (X:Y:Z:T), x = X/Z, y = Y/Z, x*y = T/Z.
    internal class EdPoint
    {
        private readonly BigInteger x, y, z, t;

        public EdPoint(BigInteger x, BigInteger y, BigInteger z, BigInteger t)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.t = t;
        }

        public static readonly EdPoint Neutral = new EdPoint(0, 1, 1, 0);

        public EdPoint Add(EdPoint other)
        {
            BigInteger a = EdMath.Mod((y - x) * (other.y - other.x));
            BigInteger b = EdMath.Mod((y + x) * (other.y + other.x));
            BigInteger c = EdMath.Mod(t * 2 * EdMath.D * other.t);
            BigInteger d = EdMath.Mod(z * 2 * other.z);
            BigInteger e = b - a, f = d - c, g = d + c, h = b + a;
            return new EdPoint(EdMath.Mod(e * f), EdMath.Mod(g * h), EdMath.Mod(f * g), EdMath.Mod(e * h));
        }

        public EdPoint Multiply(BigInteger scalar)
        {
            EdPoint result = Neutral;
            EdPoint addend = this;
            while (scalar > 0)
            {
                if (!scalar.IsEven)
                    result = result.Add(addend);
                addend = addend.Add(addend);
                scalar >>= 1;
            }
            return result;
        }

        // y in 255 bits little-endian, the low bit of x in the top bit.
        public byte[] ToEncoded()
        {
            BigInteger zInverse = EdMath.Inverse(z);
            BigInteger ax = EdMath.Mod(x * zInverse);
            BigInteger ay = EdMath.Mod(y * zInverse);
            byte[] bytes = EdMath.ToBytes32(ay);
            if (!ax.IsEven)
                bytes[31] |= 0x80;
            return bytes;
        }

        // The point of a 32-byte encoding, or null when the bytes encode none.
        public static EdPoint Decode(byte[] bytes, int offset)
        {
            byte[] copy = new byte[32];
            Buffer.BlockCopy(bytes, offset, copy, 0, 32);
            int sign = copy[31] >> 7;
            copy[31] &= 0x7F;
            BigInteger py = EdMath.Scalar(copy, 0, 32);
            if (py >= EdMath.P)
                return null;
            BigInteger u = EdMath.Mod(py * py - 1);
            BigInteger v = EdMath.Mod(EdMath.D * py * py + 1);
            BigInteger v3 = EdMath.Mod(v * v * v);
            BigInteger px = EdMath.Mod(u * v3 * BigInteger.ModPow(EdMath.Mod(u * v3 * v3 * v), (EdMath.P - 5) / 8, EdMath.P));
            BigInteger check = EdMath.Mod(v * px * px);
            if (check != u)
            {
                if (check != EdMath.Mod(-u))
                    return null;
                px = EdMath.Mod(px * EdMath.SqrtMinusOne);
            }
            if (px.IsZero && sign == 1)
                return null;
            if ((int)(px & 1) != sign)
                px = EdMath.P - px;
            return new EdPoint(px, py, 1, EdMath.Mod(px * py));
        }
    }

    internal static class EdConstants
    {
        // The base point B: y = 4/5, x even.
        public static readonly EdPoint BasePoint = EdPoint.Decode(EdMath.ToBytes32(EdMath.Mod(4 * EdMath.Inverse(5))), 0);
    }

    internal class EdField
    {
        public int GetBitLength()
        {
            return 256;
        }
    }

    internal class EdCurveParameters
    {
        private readonly EdField field = new EdField();

        public EdField GetField()
        {
            return field;
        }
    }

    // Arithmetic on scalars modulo the group order L (32-byte little-endian).
    internal class EdFieldOperations
    {
        public byte[] Reduce(byte[] value)
        {
            return EdMath.ToBytes32(EdMath.Scalar(value, 0, value.Length) % EdMath.L);
        }

        // (a * b + c) mod L over the first 32 bytes of each.
        public byte[] MultiplyAdd(byte[] a, byte[] b, byte[] c)
        {
            BigInteger result = (EdMath.Scalar(a, 0, 32) * EdMath.Scalar(b, 0, 32) + EdMath.Scalar(c, 0, 32)) % EdMath.L;
            return EdMath.ToBytes32(result);
        }

        public byte[] DerivePublicKey(byte[] privateKey, EdPoint basePoint)
        {
            return basePoint.Multiply(EdMath.Scalar(privateKey, 0, 32)).ToEncoded();
        }
    }

    internal class EdScalarOperations
    {
        // [scalar]B for the first 32 bytes of scalar.
        public EdPoint MultiplyGenerator(byte[] scalar)
        {
            return EdConstants.BasePoint.Multiply(EdMath.Scalar(scalar, 0, 32));
        }
    }

    internal static class EdCurveFactory
    {
        public static EdNamedHashSpec GetByName(string name)
        {
            if (name != "Ed25519")
                throw new ArgumentException("Unknown curve: " + name);
            return new EdNamedHashSpec(name, new EdCurveParameters(), "SHA512", new EdFieldOperations(), new EdScalarOperations());
        }
    }

    internal static class EdVerifier
    {
        // 1 when the arrays hold the same bytes, else 0; the time does not depend on where they differ.
        public static int BytesEqual(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return 0;
            int difference = 0;
            for (int i = 0; i < a.Length; i++)
                difference |= a[i] ^ b[i];
            return difference == 0 ? 1 : 0;
        }
    }
}
