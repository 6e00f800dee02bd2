using System;
using System.Security.Cryptography;
using Devart.Cryptography.Ed;

namespace Devart.Cryptography.PKI
{
    internal enum PublicKeyAlgorithm
    {
        RSA,
        DSA,
        ED25519
    }

    internal interface IKeySigner
    {
    }

    internal interface IKeyVerifier
    {
        void Verify(byte[] data, byte[] signature);
    }

    // The public part of a key.
    internal abstract class KeyParameters
    {
        public abstract void Verify(byte[] data, byte[] signature);
    }

    internal partial class RsaPrivateKey
    {
        private RsaPublicKey publicKey;

        public RsaPublicKey PublicKey
        {
            get { return publicKey; }
        }
    }

    internal partial class DsaPrivateKey
    {
        private DsaParameters parameters;
    }

    internal partial class Ed25519PrivateKey
    {
        private Ed25519PublicKey publicKeyParameters;
    }

    // An RSA public key; Verify accepts a PKCS #1 v1.5 signature over SHA-1, SHA-256 or SHA-512.
    internal class RsaPublicKey : KeyParameters
    {
        private readonly BigNumber exponent;
        private readonly BigNumber modulus;

        public RsaPublicKey(BigNumber exponent, BigNumber modulus)
        {
            this.exponent = exponent;
            this.modulus = modulus;
        }

        public BigNumber Modulus
        {
            get { return modulus; }
        }

        public BigNumber GetExponent()
        {
            return exponent;
        }

        public BigNumber GetModulus()
        {
            return modulus;
        }

        public override void Verify(byte[] data, byte[] signature)
        {
            // k is the modulus length in bytes; a 2048-bit modulus gives 256.
            int k = (modulus.BitCount() + 7) / 8;
            // The signature is read as unsigned big-endian and raised to the public exponent.
            BigNumber m = new BigNumber(signature).ModPow(exponent, modulus);
            // The signing hash is not known in advance, so each of the three encodings is tried,
            // and any match passes.
            if (m == Encoded(data, SHA1.Create(), DigestPrefixes.Sha1, k) || m == Encoded(data, SHA256.Create(), DigestPrefixes.Sha256, k)
                || m == Encoded(data, SHA512.Create(), DigestPrefixes.Sha512, k))
                return;
            throw new CryptographicException("RSA signature is invalid.");
        }

        private static BigNumber Encoded(byte[] data, HashAlgorithm hash, byte[] prefix, int k)
        {
            // The hash object is disposed after its one use.
            using (hash)
            {
                byte[] digest = hash.ComputeHash(data);
                byte[] info = new byte[prefix.Length + digest.Length];
                Buffer.BlockCopy(prefix, 0, info, 0, prefix.Length);
                Buffer.BlockCopy(digest, 0, info, prefix.Length, digest.Length);
                return PkcsPadding.Encode(new BigNumber(info), k);
            }
        }
    }

    // A DSA public key (p, g, q, y); Verify takes the hash the key signed and r || s.
    internal class DsaParameters : KeyParameters
    {
        public DsaParameters(BigNumber p, BigNumber g, BigNumber q, BigNumber y)
        {
            P = p;
            G = g;
            Q = q;
            Y = y;
        }

        public BigNumber P { get; private set; }
        public BigNumber G { get; private set; }
        public BigNumber Q { get; private set; }
        public BigNumber Y { get; private set; }

        public override void Verify(byte[] hash, byte[] signature)
        {
            // The signature is r then s in equal halves: 40 bytes give 20 and 20, and an odd
            // trailing byte is not read.
            int half = signature.Length / 2;
            byte[] rBytes = new byte[half];
            byte[] sBytes = new byte[half];
            Buffer.BlockCopy(signature, 0, rBytes, 0, half);
            Buffer.BlockCopy(signature, half, sBytes, 0, half);
            BigNumber r = new BigNumber(rBytes);
            BigNumber s = new BigNumber(sBytes);
            // An s with no inverse modulo Q throws ArithmeticException from ModInverse.
            BigNumber w = s.ModInverse(Q);
            // The whole hash is taken as an unsigned big-endian number.
            BigNumber u1 = (new BigNumber(hash) * w) % Q;
            BigNumber u2 = (r * w) % Q;
            BigNumber v = ((G.ModPow(u1, P) * Y.ModPow(u2, P)) % P) % Q;
            if (v != r)
                throw new CryptographicException("DSA signature is invalid.");
        }
    }

    // An Ed25519 public key (its 32-byte encoding); Verify checks [S]B = R + [H(R || A || M)]A.
    internal class Ed25519PublicKey : KeyParameters
    {
        private readonly byte[] encoded;

        public Ed25519PublicKey(byte[] encoded)
        {
            this.encoded = encoded;
        }

        public byte[] GetEncoded()
        {
            return encoded;
        }

        public override void Verify(byte[] data, byte[] signature)
        {
            // R (32 bytes) then S (32 bytes); any other length is rejected before decoding.
            if (signature == null || signature.Length != 64)
                throw new CryptographicException("Ed25519 signature is invalid.");
            EdPoint a = EdPoint.Decode(encoded, 0);
            EdPoint r = EdPoint.Decode(signature, 0);
            // If Decode gives null for either point, the signature is rejected.
            if (a == null || r == null)
                throw new CryptographicException("Ed25519 signature is invalid.");
            System.Numerics.BigInteger s = EdMath.Scalar(signature, 32, 32);
            // S must be below the group order L.
            if (s >= EdMath.L)
                throw new CryptographicException("Ed25519 signature is invalid.");
            // input is R || A || M, hashed to the challenge h.
            byte[] input = new byte[64 + data.Length];
            Buffer.BlockCopy(signature, 0, input, 0, 32);
            Buffer.BlockCopy(encoded, 0, input, 32, 32);
            Buffer.BlockCopy(data, 0, input, 64, data.Length);
            System.Numerics.BigInteger h;
            using (SHA512 sha512 = SHA512.Create())
                h = EdMath.Scalar(sha512.ComputeHash(input), 0, 64) % EdMath.L;
            byte[] left = EdConstants.BasePoint.Multiply(s).ToEncoded();
            byte[] right = r.Add(a.Multiply(h)).ToEncoded();
            // Both sides are compared as encodings; BytesEqual gives 1 on a match.
            if (EdVerifier.BytesEqual(left, right) != 1)
                throw new CryptographicException("Ed25519 signature is invalid.");
        }
    }
}
