using System;
using System.ComponentModel;

namespace Devart.Common
{
    // The description of a connection-string property, named by its resource key; the parts' other spellings of
    // this attribute are renamed to this one.
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ResourceKeyAttribute : DescriptionAttribute
    {
        public ResourceKeyAttribute(string key) : base(key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        public override string Description
        {
            get { return MessageResources.GetString(Key); }
        }
    }
}
