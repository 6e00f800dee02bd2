/*
 * A sealed, COM-visible attribute in the System.Reflection namespace. It can be placed on
 * assemblies, types and most member kinds, and more than once on one target, but derived types do
 * not inherit it. It holds four read-write settings, each stored in its own backing field.
 */
namespace System.Reflection
{
    using System.Runtime.InteropServices;

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    [ComVisible(true)]
    public sealed class ObfuscationAttribute : Attribute
    {
        /// <summary>
        /// Without named arguments, an applied attribute has Exclude, ApplyToMembers and the strip
        /// setting set to true, and Feature set to "all".
        /// </summary>
        private bool exclude = true;
        private bool applyToMembers = true;
        private string feature = "all";
        private bool stripAfterObfuscation = true;

        public bool ApplyToMembers
        {
            get => applyToMembers;
            set => applyToMembers = value;
        }

        public bool Exclude
        {
            get => exclude;
            set => exclude = value;
        }

        public string Feature
        {
            get => feature;
            set => feature = value;
        }

        public bool StripAfterObfuscation
        {
            get => stripAfterObfuscation;
            set => stripAfterObfuscation = value;
        }
    }
}
