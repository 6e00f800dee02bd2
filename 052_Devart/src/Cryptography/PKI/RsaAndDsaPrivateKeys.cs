/*
 * Implements RSA and DSA private keys: signing, key generation and, for RSA, conversion to the
 * .NET parameter structure, with verification handed to the public key objects. RSA signing hashes
 * the message and puts a fixed DigestPrefixes block before the digest. It pads that to the modulus
 * byte length with PkcsPadding and raises the result to the private exponent by the Chinese
 * remainder theorem. DSA signing draws a fresh nonce per call from a RandomNumberGenerator, and
 * both key generators draw their random bits from CryptoRandom.
 */
using System;
using System.Security.Cryptography;

using Devart.Security.Ssh;

namespace Devart.Cryptography.PKI
{
	/// <summary>An OpenSSH "ssh-rsa" key.</summary>
	internal partial class RsaPrivateKey : KeyBase, IKeySigner, IKeyVerifier
	{
		private BigNumber d;
		private BigNumber inverseqmodp;
		private BigNumber p;
		private BigNumber q;

		public RsaPrivateKey(BigNumber publicExponent, BigNumber privateExponent, BigNumber modulus,
			BigNumber inverseQ, BigNumber crtPrime1, BigNumber crtPrime2)
		{
			publicKey = new RsaPublicKey(publicExponent, modulus);
			d = privateExponent;
			inverseqmodp = inverseQ;
			p = crtPrime1;
			q = crtPrime2;
		}

		public BigNumber GetPrivateExponent()
		{
			return this.d;
		}

		public BigNumber GetInverseQ()
		{
			return this.inverseqmodp;
		}

		public BigNumber GetPrimeP()
		{
			return this.p;
		}

		public BigNumber GetPrimeQ()
		{
			return this.q;
		}

		public override PublicKeyAlgorithm Algorithm
		{
			get { return PublicKeyAlgorithm.RSA; }
		}

		public override KeyParameters KeyParameters
		{
			get { return this.publicKey; }
		}

		private static BigNumber PrivateExponentModPrime(BigNumber d, BigNumber p)
		{
			// Gives the CRT exponent d mod (p - 1); Decrypt and ToRsaParameters call it once for
			// each prime.
			BigNumber pMinusOne = p - new BigNumber(1L);
			return d % pMinusOne;
		}

		public byte[] Decrypt(byte[] input)
		{
			// dp and dq are recomputed on every call rather than stored.
			BigNumber p_ = PrivateExponentModPrime(this.d, this.p);
			BigNumber q_ = PrivateExponentModPrime(this.d, this.q);
			return this.sign(new BigNumber(input), p_, q_).ToBytes();
		}

		public void Verify(byte[] data, byte[] signature)
		{
			this.publicKey.Verify(data, signature);
		}

		public byte[] SignSha1(byte[] message)
		{
			byte[] hash = new SHA1CryptoServiceProvider().ComputeHash(message);
			byte[] encoding = new byte[hash.Length + DigestPrefixes.Sha1.Length];
			Array.Copy(DigestPrefixes.Sha1, 0, encoding, 0, DigestPrefixes.Sha1.Length);
			Array.Copy(hash, 0, encoding, DigestPrefixes.Sha1.Length, hash.Length);
			BigNumber m = new BigNumber(encoding);
			// k is the modulus length in whole bytes; for example, a 2048-bit modulus gives (2048
			// + 7) / 8 = 256.
			int k = (publicKey.Modulus.BitCount() + 7) / 8;
			m = PkcsPadding.Encode(m, k);
			return this.Decrypt(m.ToBytes());
		}

		public byte[] SignSha256(byte[] message)
		{
			byte[] hashBuf = SHA256.Create().ComputeHash(message);
			byte[] encoding = new byte[hashBuf.Length + DigestPrefixes.Sha256.Length];
			Array.Copy(DigestPrefixes.Sha256, 0, encoding, 0, DigestPrefixes.Sha256.Length);
			Array.Copy(hashBuf, 0, encoding, DigestPrefixes.Sha256.Length, hashBuf.Length);
			BigNumber m = new BigNumber(encoding);
			int k = (publicKey.Modulus.BitCount() + 7) / 8;
			m = PkcsPadding.Encode(m, k);
			return this.Decrypt(m.ToBytes());
		}

		public byte[] SignSha512(byte[] message)
		{
			byte[] hashBuf = SHA512.Create().ComputeHash(message);
			byte[] encoding = new byte[hashBuf.Length + DigestPrefixes.Sha512.Length];
			Array.Copy(DigestPrefixes.Sha512, 0, encoding, 0, DigestPrefixes.Sha512.Length);
			Array.Copy(hashBuf, 0, encoding, DigestPrefixes.Sha512.Length, hashBuf.Length);
			BigNumber m = new BigNumber(encoding);
			int k = (publicKey.Modulus.BitCount() + 7) / 8;
			m = PkcsPadding.Encode(m, k);

			return this.Decrypt(m.ToBytes());
		}

		/// <summary>Raises the input to the private exponent using the Chinese remainder theorem.</summary>
		private BigNumber sign(BigNumber input, BigNumber p_, BigNumber q_)
		{
			BigNumber mp = (input % p).ModPow(p_, p);
			BigNumber mq = (input % q).ModPow(q_, q);
			// When both residues match, mp already satisfies both congruences and is below p·q, so
			// the recombination would only return it again.
			if (mp == mq)
			{
				return mp;
			}

			// A negative remainder is lifted into 0..q-1; for example, mq = 1, mp = 4 and q = 7
			// give -3, then 4.
			BigNumber h = (mq - mp) % q;
			if (h.IsNegative())
			{
				h = h + q;
			}

			// This recombination needs inverseqmodp to be the inverse of p modulo q, which
			// GenerateKey stores. Example with p = 5, q = 7, inverse 3, mp = 2, mq = 3: h is 1,
			// then 3, and 3·5 + 2 = 17, which leaves 2 mod 5 and 3 mod 7.
			h = (h * inverseqmodp) % q;
			return h * p + mp;
		}

		public RSAParameters ToRsaParameters()
		{
			RSAParameters parameters = new RSAParameters();
			parameters.D = d.ToBytes();
			parameters.Exponent = publicKey.GetExponent().ToBytes();
			parameters.Modulus = publicKey.GetModulus().ToBytes();
			parameters.P = p.ToBytes();
			parameters.Q = q.ToBytes();
			BigNumber dp = PrivateExponentModPrime(d, p);
			BigNumber dq = PrivateExponentModPrime(d, q);
			parameters.DP = dp.ToBytes();
			parameters.DQ = dq.ToBytes();
			// The .NET InverseQ is q's inverse mod p, the opposite of the stored inverse, so it is
			// computed here instead of being copied from inverseqmodp.
			parameters.InverseQ = q.ModInverse(p).ToBytes();
			return parameters;
		}

		// Key material is drawn from a cryptographic source; BigNumber takes its random bits through NextBytes.
		internal sealed class CryptoRandom : Random
		{
			private readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();

			public override void NextBytes(byte[] buffer) { rng.GetBytes(buffer); }
		}

		public static RsaPrivateKey GenerateKey(int bits, Random random)
		{
			random = new CryptoRandom();
			BigNumber one = new BigNumber(1L);
			BigNumber primeP = null;
			BigNumber primeQ = null;
			BigNumber publicExponent = null;
			BigNumber privateExponent = null;
			BigNumber modulus = null;
			BigNumber inverse = null;
			bool done = false;

			while (!done)
			{
				primeP = BigNumber.GeneratePseudoPrime(bits / 2, 64, random);
				// The two primes split the requested bits; for example, 1023 bits gives 511 and
				// 512.
				primeQ = BigNumber.GeneratePseudoPrime(bits - bits / 2, 64, random);
				if (primeP == new BigNumber(0L))
					continue;

				// After the swap p is never larger than q, and the gcd test then rejects p equal
				// to q.
				if (primeQ < primeP)
				{
					BigNumber swap = primeQ;
					primeQ = primeP;
					primeP = swap;
				}

				if (primeP.Gcd(primeQ) != one)
					continue;

				BigNumber phi = (primeP - one) * (primeQ - one);

				// The exponent starts at 31 and grows by 2 before each test, so 33 is tried first,
				// then 35 and so on, until one is coprime to phi, which ModInverse needs.
				publicExponent = one << 5;
				publicExponent = publicExponent - one;
				do
				{
					publicExponent = publicExponent + (one + one);
				}
				while (publicExponent.Gcd(phi) != one);

				privateExponent = publicExponent.ModInverse(phi);
				modulus = primeP * primeQ;
				// This is p's inverse mod q, the form sign expects.
				inverse = primeP.ModInverse(primeQ);
				done = true;
			}

			return new RsaPrivateKey(publicExponent, privateExponent, modulus, inverse, primeP, primeQ);
		}
	}

	/// <summary>
	/// <p>The DSA implementation as specified in RFC 2459.</p>
	/// <p>
	/// <code>r = (R mod q) where R = ((serversgen ^ k) mod p) 0 &lt; k &lt; q</code><br/>
	/// <code>s = (k^-1 * (SHA + x * r)) mod q</code>
	/// </p>
	/// </summary>
	internal partial class DsaPrivateKey : KeyBase, IKeySigner, IKeyVerifier
	{
		private BigNumber x;

		public DsaPrivateKey(BigNumber p, BigNumber g, BigNumber q, BigNumber y, BigNumber x)
		{
			parameters = new DsaParameters(p, g, q, y);
			this.x = x;
		}

		public override PublicKeyAlgorithm Algorithm
		{
			get { return PublicKeyAlgorithm.DSA; }
		}

		public override KeyParameters KeyParameters
		{
			get { return this.parameters; }
		}

		public BigNumber GetPrivateValue()
		{
			return this.x;
		}

		public byte[] Sign(byte[] hash)
		{
			BigNumber k = GenerateNonce();
			BigNumber r = parameters.G.ModPow(k, parameters.P) % parameters.Q;
			BigNumber s = (k.ModInverse(parameters.Q) * (new BigNumber(hash) + x * r)) % parameters.Q;
			// r and s are each right-aligned in a half as long as the hash. For example, a 20-byte
			// hash gives 40 bytes, and a 19-byte r starts at offset 1.
			byte[] ret = new byte[hash.Length * 2];
			byte[] rBytes = r.ToBytes();
			byte[] sBytes = s.ToBytes();
			Array.Copy(rBytes, 0, ret, hash.Length - rBytes.Length, rBytes.Length);
			Array.Copy(sBytes, 0, ret, hash.Length * 2 - sBytes.Length, sBytes.Length);
			return ret;
		}

		private BigNumber GenerateNonce()
		{
			// Draws eight bytes more than Q's length so the reduction mod Q is close to uniform. k
			// is drawn again while it is zero, because Sign needs the inverse of k.
			byte[] bytes = new byte[parameters.Q.ToBytes().Length + 8];
			BigNumber k;
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				do
				{
					rng.GetBytes(bytes);
					bytes[0] &= 0x7F;
					k = new BigNumber(bytes) % parameters.Q;
				}
				while (k == new BigNumber(0L));
			}
			return k;
		}

		public void Verify(byte[] data, byte[] signature)
		{
			this.parameters.Verify(data, signature);
		}

		public static DsaPrivateKey Generate(int bits, Random random)
		{
			random = new RsaPrivateKey.CryptoRandom();
			BigNumber one = new BigNumber(1L);
			// q gets 160 bits and p the requested size, with q dividing p - 1.
			BigNumber[] primes = GeneratePrimes((uint)bits, 160, random);
			BigNumber p = primes[0];
			BigNumber q = primes[1];
			BigNumber g = FindGenerator(q, p, random);

			BigNumber x;
			// Draws again until x lies in 1..q-1.
			do
			{
				x = new BigNumber();
				x.GenerateRandomBits(q.BitCount(), random);
			}
			while (x < one || x >= q);

			BigNumber y = g.ModPow(x, p);
			return new DsaPrivateKey(p, g, q, y, x);
		}

		private static BigNumber[] GeneratePrimes(uint bits, int qBits, Random random)
		{
			BigNumber one = new BigNumber(1L);
			PrimeSieve sieve = new PrimeSieve(16000);
			uint count = sieve.GetCount() - 1u;
			BigNumber p = null;
			BigNumber q = BigNumber.GeneratePseudoPrime(qBits, 20, random);

			long[] smallPrimes = new long[(int)count];
			long[] steps = new long[(int)count];
			long[] residues = new long[(int)count];

			// Lists the sieve's primes from 2 upward until NextPrime returns 0.
			int index = 0;
			int prime = 2;
			while (prime != 0)
			{
				smallPrimes[index] = prime;
				prime = sieve.NextPrime(prime);
				index++;
			}

			for (index = 0; index < count; index++)
			{
				// steps holds 2q mod each small prime, the amount each residue grows when the
				// candidate advances by 2q. For example, q mod 3 = 2 gives a step of 4 mod 3 = 1.
				steps[index] = (q % new BigNumber(smallPrimes[index])).LongValue() * 2L % smallPrimes[index];
			}

			while (true)
			{
				BigNumber candidate = new BigNumber();
				candidate.GenerateRandomBits((int)bits, random);
				candidate.SetBit(bits - 1u);
				BigNumber twoQ = q << 1;
				// Rounding down to a multiple of 2q and adding one makes the candidate 1 mod 2q,
				// so q divides p - 1 and p is odd. If the rounding cleared the top bit, a new
				// value is drawn.
				candidate = candidate - (candidate % twoQ);
				candidate = candidate + one;

				if (candidate.BitCount() <= bits - 1u)
					continue;

				for (int j = 0; j < count; j++)
				{
					residues[j] = (candidate % new BigNumber(smallPrimes[j])).LongValue();
				}

				for (index = 0; index < 16777216; index++)
				{
					bool isCandidate = true;
					// Starts at index 1 because every candidate is odd, so the prime 2 never
					// divides it. The loop doesn't stop at the first divisor, because every
					// residue must still be advanced for the next index.
					for (int j = 1; j < count; j++)
					{
						long smallPrime = smallPrimes[j];
						long residue = residues[j];
						// A residue plus its step stays below twice the small prime, so one
						// subtraction brings it back into range.
						if (residue >= smallPrime)
							residue -= smallPrime;
						if (residue == 0L)
							isCandidate = false;
						residues[j] = residue + steps[j];
					}

					if (isCandidate)
					{
						// Only candidates with no small prime factor reach the costly
						// probable-prime test.
						p = candidate + twoQ * new BigNumber((long)index);
						if (p.BitCount() <= bits && p.IsProbablePrime(20))
							break;
					}
				}

				// After 16777216 steps without a prime, a new starting value is drawn.
				if (index < 16777216)
					break;
			}

			return new BigNumber[] { p, q };
		}

		private static BigNumber FindGenerator(BigNumber q, BigNumber p, Random random)
		{
			BigNumber one = new BigNumber(1L);
			BigNumber pMinusOne = p - new BigNumber(1L);
			// Returns null unless q divides p - 1.
			BigNumber exponent = pMinusOne % q;
			if (exponent.LongValue() != 0L)
				return null;

			exponent = pMinusOne / q;
			BigNumber g;
			do
			{
				g = new BigNumber();
				g.GenerateRandomBits(p.BitCount(), random);
				g = g % p;
				// Raising to (p - 1) / q gives an element whose order divides q; a result of 1 is
				// drawn again, and the check below confirms that g^q is 1 mod p.
				g = g.ModPow(exponent, p);
			}
			while (g == one);

			if (g.ModPow(q, p) != one)
				return null;

			return g;
		}
	}
}
