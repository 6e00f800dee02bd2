/*
 * Adapts a BlockCipher to ICryptoTransform so standard .NET crypto code can drive it. Each of the
 * four sealed subclasses runs the shared ValidateArguments check and then passes the whole run of
 * blocks to a single cipher routine in one call. Each reports inputCount bytes written, so output
 * always matches input length. The base class derives block sizes from the cipher and routes
 * TransformFinalBlock through the subclass's TransformBlock, so final input must also be a
 * positive whole number of blocks.
 */
using System;
using System.Security.Cryptography;
namespace Devart.Cryptography
{
  internal sealed class EcbTransform : CryptoTransformBase
  {
    public EcbTransform(BlockCipher cipher) : base(cipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      // Hands all blocks to the cipher's EncryptCbcCore at once and reports the full input as
      // written.
      Cipher.EncryptCbcCore(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      return inputCount;
    }
  }

  internal sealed class CbcTransform : CryptoTransformBase
  {
    public CbcTransform(BlockCipher cipher) : base(cipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      Cipher.DecryptCbcCore(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      return inputCount;
    }
  }

  internal sealed class CfbTransform : CryptoTransformBase
  {
    public CfbTransform(BlockCipher cipher) : base(cipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      Cipher.TransformCtr(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      return inputCount;
    }
  }
  internal sealed class OfbTransform : CryptoTransformBase
  {
    public OfbTransform(BlockCipher cipher) : base(cipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      Cipher.TransformCfb(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      return inputCount;
    }
  }
  internal abstract class CryptoTransformBase : ICryptoTransform
  {
    /// <summary>
    /// Set by the constructor and cleared by Dispose; the block-size properties read its BlockSize,
    /// so they need the cipher still attached.
    /// </summary>
    protected BlockCipher Cipher;
    public CryptoTransformBase(BlockCipher cipher)
    {
      this.Cipher = cipher;
    }

    /// <summary>
    /// This base version writes nothing and reports zero bytes; each sealed subclass above
    /// overrides it.
    /// </summary>
    public virtual int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      return 0;
    }

    public virtual byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
      // Sized to exactly inputCount because every subclass writes as many bytes as it reads; an
      // empty final block (inputCount 0) is rejected by ValidateArguments with ArgumentException
      // rather than returning an empty array.
      byte[] outputBuffer = new byte[inputCount];
      TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, 0);
      return outputBuffer;
    }

    protected void ValidateArguments(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      if (inputBuffer == null)
        throw new ArgumentNullException("inputBuffer");
      if (outputBuffer == null)
        throw new ArgumentNullException("outputBuffer");
      if (inputOffset < 0)
        throw new ArgumentOutOfRangeException("Negative offset is invalid");
      // Input must be a positive whole number of blocks: with a 64-bit cipher InputBlockSize is 8,
      // so 24 bytes pass while 20 or 0 bytes throw.
      if ((inputCount <= 0) || ((inputCount % ((ICryptoTransform)this).InputBlockSize) != 0) || (inputCount > inputBuffer.Length))
        throw new ArgumentException("Invalid input arguments");
      // Offset plus count must stay inside the buffer: for a 32-byte buffer and 24 bytes of input,
      // inputOffset may be at most 8.
      if ((inputBuffer.Length - inputCount) < inputOffset)
        throw new ArgumentException("Input buffer doesn't contain enough data");
    }

    bool ICryptoTransform.CanReuseTransform
    {
      get { return true; }
    }

    bool ICryptoTransform.CanTransformMultipleBlocks
    {
      get { return true; }
    }

    int ICryptoTransform.InputBlockSize
    {
      // BlockSize is in bits, so a 128-bit cipher gives 16-byte blocks; input and output block
      // sizes are always equal.
      get { return (this.Cipher.BlockSize / 8); }
    }

    int ICryptoTransform.OutputBlockSize
    {
      get { return (this.Cipher.BlockSize / 8); }
    }

    public void Dispose()
    {
      this.Cipher = null;
    }
  }
}
