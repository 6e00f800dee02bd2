/*
 * Wraps a BlockCipher in six ICryptoTransform classes, each of which validates a block range and
 * then forwards it to one single-letter method of the cipher. The shared base class holds the
 * cipher and checks buffers, offsets and counts. It reports input and output block sizes in bytes,
 * derived from the cipher's BlockSize in bits. It also builds final-block output by delegating to
 * the derived TransformBlock. Each pass reports inputCount as the number of bytes it handled.
 */
using System;
using System.Security.Cryptography;

namespace Devart.Cryptography
{
  /// <summary>
  /// Calls the cipher's c method only after ValidateArguments passes; the other CipherPass classes
  /// differ from this one only in which cipher method they call.
  /// </summary>
  internal sealed class CipherPassC : BlockTransformBase
  {
    public CipherPassC(BlockCipher blockCipher) : base(blockCipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      cipher.c(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      // The result is inputCount rather than a value from the cipher, which matches equal input
      // and output block sizes.
      return inputCount;
    }
  }

  internal sealed class CipherPassE : BlockTransformBase
  {
    public CipherPassE(BlockCipher blockCipher) : base(blockCipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      cipher.e(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      return inputCount;
    }
  }

  internal sealed class CipherPassA : BlockTransformBase
  {
    public CipherPassA(BlockCipher blockCipher) : base(blockCipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      cipher.a(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      return inputCount;
    }
  }

  internal sealed class CipherPassD : BlockTransformBase
  {
    public CipherPassD(BlockCipher blockCipher) : base(blockCipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      cipher.d(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      return inputCount;
    }
  }

  internal sealed class CipherPassF : BlockTransformBase
  {
    public CipherPassF(BlockCipher blockCipher) : base(blockCipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      cipher.f(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      return inputCount;
    }
  }
  
  internal sealed class CipherPassB : BlockTransformBase
  {
    public CipherPassB(BlockCipher blockCipher) : base(blockCipher)
    {
    }

    public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      ValidateArguments(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      cipher.b(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
      return inputCount;
    }
  }

  abstract internal partial class BlockTransformBase : ICryptoTransform, IDisposable
  {
    /// <summary>
    /// Shared by every pass and set to null by Dispose, so no call that reaches the cipher may
    /// follow Dispose.
    /// </summary>
    protected BlockCipher cipher;

    public BlockTransformBase(BlockCipher blockCipher)
    {
      cipher = blockCipher;
    }

    /// <summary>
    /// The base version writes nothing and returns 0; each sealed pass overrides it.
    /// </summary>
    public virtual int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      return 0;
    }

    /// <summary>
    /// The result array is exactly inputCount bytes. The same checks apply as for TransformBlock,
    /// so inputCount must be a multiple of c(); a count of zero returns an empty
    /// array.
    /// </summary>
    public virtual byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
      // A zero count must return early, because ValidateArguments rejects any count of zero or
      // less.
      if (inputCount == 0)
      {
        return new byte[0];
      }
      // Output always starts at offset 0 of a fresh array, and the count TransformBlock returns is
      // not used.
      byte[] output = new byte[inputCount];
      TransformBlock(inputBuffer, inputOffset, inputCount, output, 0);
      return output;
    }

    protected void ValidateArguments(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
    {
      if (inputBuffer == null)
      {
        throw new ArgumentNullException("inputBuffer");
      }
      if (outputBuffer == null)
      {
        throw new ArgumentNullException("outputBuffer");
      }
      if (inputOffset < 0)
      {
        throw new ArgumentOutOfRangeException("Negative offset is invalid");
      }
      // The length check comes before the next test, so the subtraction there is never negative. A
      // count that is not a multiple of c() fails here, for example 10 when c() returns 8.
      if (inputCount <= 0 || inputCount % c() != 0 || inputCount > inputBuffer.Length)
      {
        throw new ArgumentException("Invalid input arguments");
      }
      // This tests offset plus count against the length without adding the two, so it cannot
      // overflow. Example: with length 16, count 8 and offset 9, 16 - 8 = 8 < 9, so it throws.
      if (inputBuffer.Length - inputCount < inputOffset)
      {
        throw new ArgumentException("Input buffer doesn't contain enough data");
      }
    }

    public void Dispose()
    {
      cipher = null;
    }

    bool ICryptoTransform.CanReuseTransform
    {
      get
      {
        return true;
      }
    }

    bool ICryptoTransform.CanTransformMultipleBlocks
    {
      get
      {
        return true;
      }
    }

    int ICryptoTransform.InputBlockSize
    {
      get
      {
        // Integer division turns a BlockSize of 128 bits into 16 bytes; the output size uses the
        // same formula, so the two sizes always match.
        return cipher.BlockSize / 8;
      }
    }

    int ICryptoTransform.OutputBlockSize
    {
      get
      {
        return cipher.BlockSize / 8;
      }
    }
  }
}
