using System;
using System.Numerics;

namespace Devart.Cryptography
{
    // An arbitrary-precision integer for the key code; byte arrays are unsigned big-endian.
    internal class BigNumber
    {
        private BigInteger value;

        public BigNumber()
        {
        }

        public BigNumber(long value)
        {
            this.value = value;
        }

        public BigNumber(byte[] bigEndian)
        {
            value = FromUnsigned(bigEndian, 0, bigEndian.Length);
        }

        private BigNumber(BigInteger value)
        {
            this.value = value;
        }

        internal static BigInteger FromUnsigned(byte[] bigEndian, int offset, int count)
        {
            // An extra zero byte on top keeps the value non-negative: {0xFF} reads 255, not -1.
            byte[] little = new byte[count + 1];
            for (int i = 0; i < count; i++)
                little[i] = bigEndian[offset + count - 1 - i];
            return new BigInteger(little);
        }

        internal BigInteger Value
        {
            get { return value; }
        }

        public static BigNumber operator +(BigNumber a, BigNumber b) { return new BigNumber(a.value + b.value); }
        public static BigNumber operator -(BigNumber a, BigNumber b) { return new BigNumber(a.value - b.value); }
        public static BigNumber operator *(BigNumber a, BigNumber b) { return new BigNumber(a.value * b.value); }
        public static BigNumber operator /(BigNumber a, BigNumber b) { return new BigNumber(BigInteger.Divide(a.value, b.value)); }
        public static BigNumber operator %(BigNumber a, BigNumber b) { return new BigNumber(BigInteger.Remainder(a.value, b.value)); }
        public static BigNumber operator <<(BigNumber a, int shift) { return new BigNumber(a.value << shift); }
        public static bool operator <(BigNumber a, BigNumber b) { return a.value < b.value; }
        public static bool operator >(BigNumber a, BigNumber b) { return a.value > b.value; }
        public static bool operator <=(BigNumber a, BigNumber b) { return a.value <= b.value; }
        public static bool operator >=(BigNumber a, BigNumber b) { return a.value >= b.value; }

        public static bool operator ==(BigNumber a, BigNumber b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, b);
            return a.value == b.value;
        }

        public static bool operator !=(BigNumber a, BigNumber b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            BigNumber other = obj as BigNumber;
            return other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public BigNumber ModPow(BigNumber exponent, BigNumber modulus)
        {
            return new BigNumber(BigInteger.ModPow(value, exponent.value, modulus.value));
        }

        // The inverse of this number modulo m (extended Euclid), in 0 .. m-1.
        public BigNumber ModInverse(BigNumber modulus)
        {
            BigInteger m = modulus.value;
            // Brings a negative value into 0 .. m-1 before Euclid; a zero modulus throws
            // DivideByZeroException.
            BigInteger a = ((value % m) + m) % m;
            BigInteger x0 = 0, x1 = 1, r0 = m, r1 = a;
            while (r1 != 0)
            {
                BigInteger q = BigInteger.Divide(r0, r1);
                BigInteger t = r0 - q * r1;
                r0 = r1;
                r1 = t;
                t = x0 - q * x1;
                x0 = x1;
                x1 = t;
            }
            // A gcd other than 1 means no inverse exists, as for 4 modulo 6.
            if (r0 != 1)
                throw new ArithmeticException("No inverse.");
            return new BigNumber(((x0 % m) + m) % m);
        }

        public BigNumber Gcd(BigNumber other)
        {
            return new BigNumber(BigInteger.GreatestCommonDivisor(value, other.value));
        }

        public int BitCount()
        {
            // The count is for the absolute value: 0 gives 0, 255 gives 8, 256 gives 9.
            BigInteger v = BigInteger.Abs(value);
            int bits = 0;
            while (v > 0)
            {
                v >>= 1;
                bits++;
            }
            return bits;
        }

        public bool IsNegative()
        {
            return value.Sign < 0;
        }

        public long LongValue()
        {
            // Keeps the low 64 bits, read as signed: 2^64 - 1 gives -1, 2^64 gives 0.
            return (long)(ulong)(value & ulong.MaxValue);
        }

        public void SetBit(uint bit)
        {
            value |= BigInteger.One << (int)bit;
        }

        public byte[] ToBytes()
        {
            // The sign is dropped; only the magnitude is written.
            byte[] little = BigInteger.Abs(value).ToByteArray();
            int length = little.Length;
            // Strips the sign byte and other high zeros but keeps one byte: 0 gives {0}, 255 gives
            // {0xFF}.
            while (length > 1 && little[length - 1] == 0)
                length--;
            byte[] big = new byte[length];
            for (int i = 0; i < length; i++)
                big[i] = little[length - 1 - i];
            return big;
        }

        // Sets this number to bits random bits.
        public void GenerateRandomBits(int bits, Random random)
        {
            // bits = 10 gives 2 bytes, 6 extra bits and a top-byte mask of 0x03; bits = 0 gives 0.
            byte[] bytes = new byte[(bits + 7) / 8];
            random.NextBytes(bytes);
            int extra = bytes.Length * 8 - bits;
            if (bytes.Length > 0)
                bytes[0] &= (byte)(0xFF >> extra);
            value = FromUnsigned(bytes, 0, bytes.Length);
        }

        // Miller-Rabin with certainty/2 rounds (at least one): a composite passes with probability below 2^-certainty.
        public bool IsProbablePrime(int certainty)
        {
            BigInteger n = value;
            if (n < 2)
                return false;
            // Small primes settle small n and cheap composites before Miller-Rabin; n below 2 is
            // never prime.
            foreach (int small in new[] { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37 })
            {
                if (n == small)
                    return true;
                if (n % small == 0)
                    return false;
            }
            // Writes n - 1 as d * 2^s with d odd.
            BigInteger d = n - 1;
            int s = 0;
            while (d.IsEven)
            {
                d >>= 1;
                s++;
            }
            // Seeded from n, so the same n always draws the same bases.
            var random = new Random(n.GetHashCode());
            int rounds = Math.Max(1, certainty / 2);
            byte[] bytes = new byte[n.ToByteArray().Length];
            for (int round = 0; round < rounds; round++)
            {
                BigInteger a;
                do
                {
                    random.NextBytes(bytes);
                    // Clearing the top bit keeps the sample non-negative, so the base a lies in 2
                    // .. n-2.
                    bytes[bytes.Length - 1] &= 0x7F;
                    a = new BigInteger(bytes) % (n - 3) + 2;
                }
                while (a < 2);
                BigInteger x = BigInteger.ModPow(a, d, n);
                if (x == 1 || x == n - 1)
                    continue;
                bool composite = true;
                // Squares at most s - 1 times looking for n - 1; if it never appears, a is a
                // witness that n is composite.
                for (int i = 1; i < s && composite; i++)
                {
                    x = BigInteger.ModPow(x, 2, n);
                    if (x == n - 1)
                        composite = false;
                }
                if (composite)
                    return false;
            }
            return true;
        }

        // A probable prime of exactly bits bits.
        public static BigNumber GeneratePseudoPrime(int bits, int certainty, Random random)
        {
            var candidate = new BigNumber();
            candidate.GenerateRandomBits(bits, random);
            // The top bit fixes the length at exactly bits, and the low bit makes the start odd.
            candidate.SetBit((uint)(bits - 1));
            candidate.value |= 1;
            while (!candidate.IsProbablePrime(certainty))
            {
                // Steps over odd numbers; a candidate that grows past bits bits starts again from
                // fresh random bits.
                candidate.value += 2;
                if (candidate.BitCount() > bits)
                {
                    candidate.GenerateRandomBits(bits, random);
                    candidate.SetBit((uint)(bits - 1));
                    candidate.value |= 1;
                }
            }
            return candidate;
        }
    }

    // EMSA-PKCS1-v1_5 encoding of a DigestInfo into a block of k bytes: 00 01 FF .. FF 00 DigestInfo.
    internal static class PkcsPadding
    {
        public static BigNumber Encode(BigNumber digestInfo, int k)
        {
            byte[] info = digestInfo.ToBytes();
            // The 00 01 header, at least 8 FF bytes and the 00 separator take 11 bytes besides the
            // DigestInfo.
            if (info.Length > k - 11)
                throw new System.Security.Cryptography.CryptographicException("Key is too short for the digest.");
            byte[] block = new byte[k];
            block[1] = 1;
            // Stops one byte short, leaving the 00 separator; k = 256 with a 35-byte SHA-1
            // DigestInfo gives 218 FF bytes.
            for (int i = 2; i < k - info.Length - 1; i++)
                block[i] = 0xFF;
            Buffer.BlockCopy(info, 0, block, k - info.Length, info.Length);
            return new BigNumber(block);
        }
    }

    // The DER DigestInfo headers that come before a hash in an RSA signature.
    internal static class DigestPrefixes
    {
        public static readonly byte[] Sha1 = { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2b, 0x0e, 0x03, 0x02, 0x1a, 0x05, 0x00, 0x04, 0x14 };
        public static readonly byte[] Sha256 = { 0x30, 0x31, 0x30, 0x0d, 0x06, 0x09, 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x01, 0x05, 0x00, 0x04, 0x20 };
        public static readonly byte[] Sha512 = { 0x30, 0x51, 0x30, 0x0d, 0x06, 0x09, 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x03, 0x05, 0x00, 0x04, 0x40 };
    }

    // The primes below a limit; its table ends with a 0 entry, which GetCount counts.
    internal class PrimeSieve
    {
        private readonly int[] primes;

        public PrimeSieve(int limit)
        {
            // With limit 10 the table is 2, 3, 5, 7, then 0.
            var composite = new bool[limit + 1];
            var found = new System.Collections.Generic.List<int>();
            for (int i = 2; i <= limit; i++)
            {
                if (composite[i])
                    continue;
                found.Add(i);
                // Crossing out starts at i*i, kept in long so the square cannot overflow int.
                for (long j = (long)i * i; j <= limit; j += i)
                    composite[j] = true;
            }
            found.Add(0);
            primes = found.ToArray();
        }

        public uint GetCount()
        {
            return (uint)primes.Length;
        }

        // The prime after prime, or 0 after the last one.
        public int NextPrime(int prime)
        {
            // The search leaves out the trailing 0, which would break the sorted order. A number
            // not in the table gives the next larger prime, and anything at or past the last prime
            // lands on the 0.
            int index = Array.BinarySearch(primes, 0, primes.Length - 1, prime);
            index = index >= 0 ? index + 1 : ~index;
            return primes[index];
        }
    }
}
