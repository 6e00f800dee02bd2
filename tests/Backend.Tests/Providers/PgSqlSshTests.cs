using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Devart.Cryptography.PKI;
using Devart.Security.Ssh;
using Xunit;

namespace Backend.Tests.Providers
{
    [Collection("Program")]
    public class PgSqlSshTests
    {
        private static byte[] Hex(string hex)
        {
            // Each pair of characters gives one byte, and an odd trailing character is ignored. A
            // non-hex pair throws FormatException.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        [Fact]
        public void KeysSignAsRsaAndEd25519VerifiersExpect()
        {
            // RFC 8032, 7.1, test 1.
            var ed = new Ed25519PrivateKey(Hex("9d68b2611d09c6f951f6cec145ff2f35cd9047342d34e1508eb9f3485dc22c1f"));
            Assert.Equal(Hex("d75a980182b10ab7d54bfed3c964073a0ee172f3daa62325af021a68f707511a"), ((Ed25519PublicKey)ed.KeyParameters).GetEncoded());
            // Ed25519 signing is deterministic, so the signature of the empty message matches the
            // fixed expected bytes.
            byte[] signature = ed.Sign(new byte[0]);
            Assert.Equal(Hex("e5564300c360ac729086e2cc806e828a84877f1eb8e5d974d873e065224901555fb8821590a33bacc61e39701cf9b46bd25bf5f0595bbe24655141438e7a100b"), signature);
            ed.Verify(new byte[0], signature);
            // Verify reports a mismatch by throwing, not by returning false.
            Assert.Throws<CryptographicException>(() => ed.Verify(new byte[] { 1 }, signature));

            // The seeded Random makes the generated key the same on every run.
            RsaPrivateKey rsa = RsaPrivateKey.GenerateKey(1024, new Random(7));
            byte[] message = Encoding.ASCII.GetBytes("session id");
            byte[] rsaSignature = rsa.SignSha256(message);
            rsa.Verify(message, rsaSignature);
            using (var verifier = new RSACryptoServiceProvider())
            {
                RSAParameters parameters = rsa.ToRsaParameters();
                // Importing only the modulus and exponent gives a public-only verifier. It accepts
                // the signature only if it is standard PKCS#1 v1.5 with SHA-256.
                verifier.ImportParameters(new RSAParameters { Modulus = parameters.Modulus, Exponent = parameters.Exponent });
                Assert.True(verifier.VerifyData(message, "SHA256", rsaSignature));
            }
            // The full private parameters (CRT coefficient InverseQ = Q^-1 mod P) sign as the key does.
            using (var signer = new RSACryptoServiceProvider())
            {
                signer.ImportParameters(rsa.ToRsaParameters());
                rsa.Verify(message, signer.SignData(message, "SHA256"));
            }
        }

        [Fact]
        public void PacketsAreFramedPaddedEncryptedAndMacChecked()
        {
            byte[] payload = Encoding.ASCII.GetBytes("ssh-userauth request");
            var random = new Random(3);
            var stream = new MemoryStream();
            var session = new SshSession(new SshWriter(stream));
            var writer = new SshPacketWriter(session);
            // Block size 8 with no encryption options produces a plain packet.
            writer.SendPacket(SshPacket.CreatePacket(payload, 0, payload.Length, 8, random, null));
            byte[] plain = stream.ToArray();
            // The whole packet, including its 4-byte length field, is padded to a multiple of 8.
            Assert.Equal(0, plain.Length % 8);
            // The first 4 bytes hold the packet length, and the packet body starts at offset 4.
            Assert.Equal(payload, SshPacket.FromPlainBuffer(plain, 4, SshBinary.ReadInt32(plain, 0)).GetPayload());

            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                // SSH pads packets to the block size itself, so the cipher must not add padding.
                aes.Padding = PaddingMode.None;
                var options = new EncryptionOptions(new PacketCipher(new HMACSHA256(new byte[32])), false);
                stream.SetLength(0);
                session.SetEncryption(aes.CreateEncryptor(), options);
                writer.SendPacket(SshPacket.CreatePacket(payload, 0, payload.Length, 16, random, options));
                byte[] sent = stream.ToArray();
                // HMAC-SHA256 appends 32 bytes. The rest is AES ciphertext, a multiple of the
                // 16-byte block, so a 48-byte packet leaves 16.
                Assert.Equal(0, (sent.Length - 32) % 16);

                ICryptoTransform decryptor = aes.CreateDecryptor();
                byte[] first = new byte[16];
                // The first block is decrypted on its own to recover the length, and the rest is
                // read from offset 16.
                decryptor.TransformBlock(sent, 0, 16, first, 0);
                Assert.Equal(payload, SshPacket.ReadEncryptedPacket(first, sent, 16, decryptor, 1, options).GetPayload());
                // Flipping one bit in the second ciphertext block must make the MAC check fail.
                sent[20] ^= 1;
                // A new decryptor is needed because the previous one's CBC state has already
                // advanced.
                decryptor = aes.CreateDecryptor();
                decryptor.TransformBlock(sent, 0, 16, first, 0);
                Assert.Throws<SshProtocolException>(() => SshPacket.ReadEncryptedPacket(first, sent, 16, decryptor, 1, options));
            }
        }
    }
}
