/*
 * Holds a 32-byte Ed25519 private seed with its public key and produces 64-byte signatures;
 * verification is handed to the public key object. Both constructors set the curve spec first,
 * because deriving the public key uses it. One constructor checks a supplied public key against
 * the one derived from the seed, and the other derives it. With edKey false, the public key comes
 * straight from the field operations on the raw seed, without the hashing and clamping used
 * otherwise.
 */
using System;
using System.Security.Cryptography;

using Devart.Security.Ssh;
using Devart.Cryptography.Ed;

namespace Devart.Cryptography.PKI
{
	/// <summary>An OpenSSH "ssh-ed25519" key.</summary>
	internal partial class Ed25519PrivateKey : KeyBase, IKeySigner, IKeyVerifier
	{
		byte[] privateKey;
		EdHashSpec engine;

		/// <summary>Create an Ed25519 instance.</summary>
		public Ed25519PrivateKey(byte[] privateKey, byte[] publicKey, bool edKey = true)
		{
			this.engine = EdCurveFactory.GetByName("Ed25519");

			if (privateKey == null || privateKey.Length != 32)
			{
				throw new Exception("Invalid private key.");
			}

			if (publicKey == null || publicKey.Length != 32 || !IsValidPublicKey(publicKey, privateKey, edKey))
			{
				throw new Exception("Invalid public key.");
			}
			
			this.publicKeyParameters = new Ed25519PublicKey(publicKey);
			this.privateKey = privateKey;
		}

		public Ed25519PrivateKey(byte[] privateKey, bool edKey = true)
		{
			this.engine = EdCurveFactory.GetByName("Ed25519");

			if (privateKey.Length != 32)
			{
				throw new Exception("Invalid private key.");
			}

			this.privateKey = privateKey;
			this.publicKeyParameters = new Ed25519PublicKey(this.CreatePublicKey(privateKey, edKey));
		}

		public override PublicKeyAlgorithm Algorithm
		{
			get { return PublicKeyAlgorithm.ED25519; }
		}

		public override KeyParameters KeyParameters
		{
			get { return this.publicKeyParameters; }
		}

		public byte[] PrivateKeyBytes
		{
			get { return this.privateKey; }
		}

		public byte[] Sign(byte[] message)
		{
			using (SHA512 sha512 = SHA512.Create())
			{
				EdFieldOperations field = this.engine.GetFieldOperations();
				byte[] privateHashed = sha512.ComputeHash(this.privateKey);
				// Clamps the seed's SHA-512 hash the same way CreatePublicKey does: the low three
				// bits of byte 0 are cleared, and in byte 31 the top bit is cleared and the next
				// one set. The upper 32 bytes serve as the nonce prefix.
				privateHashed[0] &= 0xf8;
				privateHashed[31] &= 0x3f;
				privateHashed[31] |= 0x40;

				int n = message.Length;

				// One buffer serves both hashes: bytes 0-31 will hold R, bytes 32-63 hold first
				// the nonce prefix and later the public key, and the message starts at 64.
				byte[] r = new byte[64 + n];
				Buffer.BlockCopy(message, 0, r, 64, n);
				Buffer.BlockCopy(privateHashed, 32, r, 32, 32);
				// The nonce hash covers the prefix and the message only, so it must run before the
				// public key overwrites bytes 32-63.
				byte[] s_ = sha512.ComputeHash(r, 32, r.Length - 32);
				s_ = field.Reduce(s_);

				byte[] R = this.engine.GetScalarOperations().MultiplyGenerator(s_).ToEncoded();
				Buffer.BlockCopy(R, 0, r, 0, R.Length);

				Buffer.BlockCopy(this.publicKeyParameters.GetEncoded(), 0, r, 32, 32);
				// Hashes R, the public key and the message; the reduced result is combined with
				// the clamped hash and the nonce by MultiplyAdd to give s.
				byte[] h_hash = sha512.ComputeHash(r);
				h_hash = field.Reduce(h_hash);
				byte[] s = field.MultiplyAdd(h_hash, privateHashed, s_);

				byte[] signatureLayer = new byte[64];

				// The signature is R followed by s, 32 bytes each.
				Buffer.BlockCopy(r, 0, signatureLayer, 0, 32);
				Buffer.BlockCopy(s, 0, signatureLayer, 32, 32);

				return signatureLayer;
			}
		}

		public void Verify(byte[] data, byte[] signature)
		{
			this.publicKeyParameters.Verify(data, signature);
		}

		private byte[] CreatePublicKey(byte[] prv, bool edKey)
		{
			if (!edKey) return this.engine.GetFieldOperations().DerivePublicKey(prv, EdConstants.BasePoint);

			using (SHA512 sha512 = SHA512.Create())
			{
				byte[] privateKeyHashed = sha512.ComputeHash(prv);
				privateKeyHashed[0] &= 248;
				privateKeyHashed[31] &= 63;
				privateKeyHashed[31] |= 64;
				return this.engine.GetScalarOperations().MultiplyGenerator(privateKeyHashed).ToEncoded();
			}
		}

		private bool IsValidPublicKey(byte[] pubKey, byte[] prvKey, bool edKey)
		{
			byte[] generatedPubKey = CreatePublicKey(prvKey, edKey);
            if (pubKey.Length != generatedPubKey.Length)
                return false;

			// Only a result of 1 counts as a match; any other result rejects the key.
			int comparisonResult = EdVerifier.BytesEqual(generatedPubKey, pubKey);
			if (comparisonResult == 1)
				return true;

			return false;
		}
	}

	internal abstract class KeyBase
	{
		public abstract PublicKeyAlgorithm Algorithm { get; }

		public abstract KeyParameters KeyParameters { get; }
	}
}
