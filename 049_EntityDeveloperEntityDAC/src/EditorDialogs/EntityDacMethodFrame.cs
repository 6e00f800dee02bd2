/*
 * Adapts the generic method editor to entity methods. It narrows the access and inheritance
 * modifier choices, supplies the scalar and complex type lists, and adds a Source field for the
 * method plus DbType and Source fields for the selected parameter. Each override calls the base
 * implementation first and then handles its own extra fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.EntityDAC.EditorDialogs {
    public partial class EntityDacMethodFrame : MethodFrame {
        public EntityDacMethodFrame() {
            this.InitializeComponent();

            this.cbAccess.Items.Clear();
            // Replaces whatever options the base frame put in these lists with three fixed choices
            // each.
            this.cbAccess.Items.AddRange(new string[] { MemberAccess.Internal.ToString(), MemberAccess.Public.ToString(),
                MemberAccess.Private.ToString() });

            this.cbInheritanceModifier.Items.Clear();

            this.cbInheritanceModifier.Items.AddRange(new string[] { MemberInheritanceModifier.Default.ToString(), 
                MemberInheritanceModifier.Override.ToString(), 
                MemberInheritanceModifier.Virtual.ToString() });

        }

        protected override System.Collections.Generic.List<object> GetScalarTypesList() {
            System.Collections.Generic.List<object> lst = new System.Collections.Generic.List<object>();
            foreach (object d in Enum.GetValues(typeof(EntityDataType))) {
                lst.Add(d);
            }
            // Built-in data types are sorted by their names, while the model's enum types are
            // appended afterwards in model order, so enums always follow the built-in types.
            lst = lst.OrderBy(x => x.ToString()).ToList();
            foreach (object enm in ModifiedMethod.ContextModel.EnumTypes) {
                lst.Add(enm);
            }
            return lst;
        }

        protected override System.Collections.Generic.List<ComplexType> GetComplexTypesList() {
            List<ComplexType> lst = new List<ComplexType>();
            foreach (ComplexType c in ModifiedMethod.Model.ComplexTypes.OrderBy(c => c.Name)) {
                lst.Add(c);
            }
            return lst;
        }

        #region Properties
        public EntityMethod ModifiedMethod {
            // The cast throws if the base frame holds a method that is not an EntityMethod.
            get { return (EntityMethod)base.ModifiedMethod; }
            set { base.ModifiedMethod = value; }
        }
        #endregion

        protected override void InitControlsValues() {
            base.InitControlsValues();
            this.tbSource.Text = this.ModifiedMethod.Source;
        }

        #region Accept Changes
        public override void AcceptChanges() {
            base.AcceptChanges();
            this.ModifiedMethod.Source = this.tbSource.Text;
        }
        #endregion

        protected override void SetParameterControlsDataBindings() {
            base.SetParameterControlsDataBindings();
            // Bound to the parameter that is current at the moment of binding, with formatting
            // enabled.
            this.tbParameterDBType.DataBindings.Add(
                new System.Windows.Forms.Binding("Text", this.methodParameterBindingSource.Current, "DbType", true));
            this.tbParameterSource.DataBindings.Add(
                new System.Windows.Forms.Binding("Text", this.methodParameterBindingSource.Current, "Source", true));
        }
    }
}
