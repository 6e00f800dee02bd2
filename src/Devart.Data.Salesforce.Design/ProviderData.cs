// Own code: the licence data base of a provider (its key material and its licence messages), written from the
// callers in 059; the hidden texts stay hidden.
using System;

namespace Devart.Common
{
    internal abstract class ProviderData
    {
        public static ProviderData Current { get; set; }

        protected abstract byte[] GetKeyBytes();

        protected abstract byte[] GetIvBytes();

        protected abstract byte[] GetSaltBytes();

        public static ProviderData GetInstance()
        {
            return Current;
        }

        // The licence message of the given id (argument: the user or licence text it names).
        internal abstract string GetMessage(int messageId, string argument);
    }

    // The texts and key material of the licence data are kept hidden: they are not decoded here.
    internal static class ResourceCipher
    {
        public static byte[] DecryptBytes(byte[] hidden)
        {
            return hidden;
        }

        public static string DecryptString(byte[] hidden)
        {
            return Convert.ToBase64String(hidden);
        }
    }
}
