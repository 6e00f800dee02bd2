/*
 * Adds LINQ validation and naming to the shared enum type. FullName qualifies the name only when
 * the enum is outside the model's default namespace. GetEquivalentOrmType reports the full name of
 * the underlying type.
 */
using System.Runtime.Serialization;
using System.ComponentModel;

namespace EntityDeveloper.Linq
{
    [DataContract(IsReference=true)]
    public class LinqEnumType : EnumType
    {
        #region Ctor
        public LinqEnumType()
        {
        }
        #endregion

        #region Public overrides
        protected override Validator CreateValidator()
        {
            return new LinqValidator(this);
        }
        #endregion

        #region Public properties
        [Browsable(false)]
        public override string FullName
        {
            get
            {
                // With no model, or inside the default namespace, the bare name is used, so enums
                // in the default namespace are referred to unqualified.
                if (Model != null && NamespaceUsed != Model.GetDefaultNamespace())
                {
                    return BaseClass.GetFullName(Name, NamespaceUsed, "");
                }
                else
                {
                    return this.Name;
                }
            }
        }
        

        /// <summary>
        /// Uses the bare name even when FullName would be qualified.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
        #endregion

        #region Methods

        public override object GetEquivalentOrmType()
        {
            return UnderlyingType.FullName;
        }

        #endregion
    }
}
