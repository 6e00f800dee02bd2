// Own code: helpers, description attributes and the licence pieces the cloud providers call (written from the
// callers). No licence is installed here: the licence provider grants none, so the providers' checks refuse.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using Devart.Data.Expressions;

namespace Devart.Common
{
	internal static class Utils
	{
		// Set by the design-time designers when a component is opened in a designer.
		internal static bool DesignMode;

		internal static Hashtable CreateHashtable(bool ignoreCase)
		{
			return ignoreCase ? new Hashtable(StringComparer.OrdinalIgnoreCase) : new Hashtable();
		}

		internal static bool Compare(string a, string b, bool caseSensitive)
		{
			return string.Equals(a ?? "", b ?? "", caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		}

		internal static bool ObjectToBoolean(object value)
		{
			if (value is bool)
				return (bool)value;
			string s = Convert.ToString(value, CultureInfo.InvariantCulture).Trim().ToLowerInvariant();
			switch (s)
			{
				case "true": case "yes": case "1": return true;
				case "false": case "no": case "0": case "": return false;
			}
			throw new ArgumentException(string.Format("Invalid boolean value '{0}'.", value));
		}

		internal static bool IsEmpty(string value)
		{
			return string.IsNullOrEmpty(value) || value.Trim().Length == 0;
		}

		// Items separated by ';' or ',' (or the given separators), trimmed, empty ones dropped.
		internal static string[] SplitItems(string value)
		{
			return SplitItems(value, null);
		}

		internal static string[] SplitItems(string value, char[] separators)
		{
			string[] items = value.Split(separators ?? new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < items.Length; i++)
				items[i] = items[i].Trim();
			return Array.FindAll(items, s => s.Length > 0);
		}

		internal static object GetWeakTarget(WeakReference reference)
		{
			return reference == null ? null : reference.Target;
		}

		internal static void SetWeakTarget(ref WeakReference reference, object target)
		{
			reference = target == null ? null : new WeakReference(target);
		}

		internal static SqlDataType GetSqlDataType(DbType dbType)
		{
			switch (dbType)
			{
				case DbType.Boolean: return SqlDataType.Boolean;
				case DbType.Int16:
				case DbType.Int32:
				case DbType.Int64: return SqlDataType.Integer;
				case DbType.Decimal:
				case DbType.Double:
				case DbType.Currency: return SqlDataType.Decimal;
				case DbType.Date: return SqlDataType.Date;
				case DbType.DateTime: return SqlDataType.DateTime;
				case DbType.Time: return SqlDataType.Time;
				default: return SqlDataType.String;
			}
		}
	}

	// Resource texts of the providers: none are shipped, so a key stands for itself.
	internal static class Localization
	{
		internal static string GetString(string key)
		{
			return key;
		}
	}

	// Hidden texts of the code are kept hidden: they are not decoded here.
	internal static class a8
	{
		internal static string b(byte[] hidden)
		{
			return Convert.ToBase64String(hidden);
		}
	}

	// The licence provider of the cloud providers; no licence is installed, so it grants none.
	internal sealed class bb : LicenseProvider
	{
		private static readonly bb instance = new bb();

		internal static bb a()
		{
			return instance;
		}

		internal static bb LicenseProvider
		{
			get { return instance; }
		}

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			if (allowExceptions)
				throw new LicenseException(type, instance, "No licence is installed for " + type.FullName + ".");
			return null;
		}
	}

	internal sealed class LicenseValidator
	{
		private static readonly LicenseValidator instance = new LicenseValidator();

		internal static LicenseValidator b()
		{
			return instance;
		}

		// The signed key of a licence of the given edition and version; none is installed, so every licence carries
		// a refusal.
		internal string b(int edition, string version)
		{
			return "The licence is not valid.";
		}
	}

	internal sealed class ErrorContext
	{
		public ErrorContext(string commandText)
		{
			CommandText = commandText;
		}

		public string CommandText { get; private set; }

		public override string ToString()
		{
			return CommandText;
		}
	}

	// A monitor of one provider: only the provider's active monitor traces.
	public abstract class DbMonitorHelper : DbMonitor
	{
		public new virtual bool IsActive
		{
			get { return base.IsActive; }
			set { base.IsActive = value; }
		}

		protected void SetMonitorActive(bool value)
		{
			base.IsActive = value;
		}

		protected abstract string ProductName { get; }

		protected abstract bool DbMonitorAppAvailable { get; }

		protected virtual void GetParameterInfo(IDbDataParameter parameter, out string name, out string dbType, out string direction, out string value)
		{
			name = parameter.ParameterName;
			dbType = parameter.DbType.ToString();
			direction = parameter.Direction.ToString();
			value = parameter.Value == null ? "null" : Convert.ToString(parameter.Value, CultureInfo.InvariantCulture);
		}
	}
}

namespace Devart.Cryptography
{
	// A block cipher with the chaining modes its transforms run; a cipher gives its block functions.
	internal abstract class BlockCipher
	{
		private byte[] iv;

		public abstract int BlockSize { get; }

		public byte[] IV
		{
			get { return iv ?? (iv = new byte[BlockSize / 8]); }
			set { iv = (byte[])value.Clone(); }
		}

		protected abstract void EncryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
		protected abstract void DecryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);

		public void EncryptCbcCore(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			int size = BlockSize / 8;
			byte[] block = new byte[size];
			for (int n = 0; n < count; n += size)
			{
				for (int i = 0; i < size; i++)
					block[i] = (byte)(input[inputOffset + n + i] ^ IV[i]);
				EncryptBlock(block, 0, output, outputOffset + n);
				Array.Copy(output, outputOffset + n, IV, 0, size);
			}
		}

		public void DecryptCbcCore(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			int size = BlockSize / 8;
			byte[] previous = new byte[size];
			for (int n = 0; n < count; n += size)
			{
				Array.Copy(input, inputOffset + n, previous, 0, size);
				DecryptBlock(input, inputOffset + n, output, outputOffset + n);
				for (int i = 0; i < size; i++)
					output[outputOffset + n + i] ^= IV[i];
				Array.Copy(previous, IV, size);
			}
		}

		public void TransformCtr(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			int size = BlockSize / 8;
			byte[] keystream = new byte[size];
			for (int n = 0; n < count; n += size)
			{
				EncryptBlock(IV, 0, keystream, 0);
				for (int i = 0; i < size && n + i < count; i++)
					output[outputOffset + n + i] = (byte)(input[inputOffset + n + i] ^ keystream[i]);
				for (int i = size - 1; i >= 0 && ++IV[i] == 0; i--) { }
			}
		}

		public void TransformCfb(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			int size = BlockSize / 8;
			byte[] keystream = new byte[size];
			for (int n = 0; n < count; n += size)
			{
				EncryptBlock(IV, 0, keystream, 0);
				for (int i = 0; i < size && n + i < count; i++)
				{
					output[outputOffset + n + i] = (byte)(input[inputOffset + n + i] ^ keystream[i]);
					IV[i] = output[outputOffset + n + i];
				}
			}
		}
	}
}
