/*
 * Linq version of the method editor. It supplies the scalar and complex type lists from the
 * method's context model and adds a Source field for the method, plus DbType and Source fields for
 * each parameter. Each override of MethodFrame runs the base step first and then handles the
 * Linq-only fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.Linq;

namespace EntityDeveloper.EditorDialogs.Linq {
    /// <summary>
    /// Default <see cref="MethodFrame"/> implementation for 
    /// <c>Linq</c> model.
    /// </summary>
    public class LinqMethodFrame : MethodFrame {
        public LinqMethodFrame()
            : base() {
            InitializeComponent();
        }

        /// <summary>
        /// Data types come first, ordered by their string form, then enum types follow in model
        /// order.
        /// </summary>
        protected override List<object> GetScalarTypesList() {
            List<object> types = new List<object>();
            foreach (object str in ModifiedMethod.ContextModel.DataTypes.Values.OrderBy(s => s.ToString())) {
              types.Add(str);
            }
            foreach (object en in ModifiedMethod.ContextModel.EnumTypes) {
                types.Add(en);
            }
            return types;
        }

        /// <summary>
        /// Gathers complex types that any method in the model returns, either directly or inside a
        /// list return type. The result has no duplicates and is sorted by name. Each list element
        /// is cast to BaseClass by the foreach, so a list return type must hold only BaseClass
        /// items.
        /// </summary>
        protected override List<ComplexType> GetComplexTypesList() {
            List<ComplexType> clsTypes = new List<ComplexType>();
            foreach (Method mth in ModifiedMethod.ContextModel.Methods) {
                if (mth.ReturnType is ComplexType) {
                    if (!clsTypes.Contains(mth.ReturnType as ComplexType))
                        clsTypes.Add(mth.ReturnType as ComplexType);
                } else if (mth.ReturnType is System.Collections.IList) {
                    foreach (BaseClass cls in (mth.ReturnType as System.Collections.IList)) {
                        if ((cls is ComplexType) && !clsTypes.Contains(cls as ComplexType))
                            clsTypes.Add(cls as ComplexType);
                    }
                }
            }
            return clsTypes.OrderBy(p => p.Name).ToList();
        }
    
    #region Properties
      /// <summary>
      /// Gets or sets a <see cref="LinqMethod"/> object to modify. 
      /// </summary>
      public LinqMethod ModifiedMethod {
        // The cast requires the base frame's method to be a LinqMethod.
        get { return (LinqMethod)base.ModifiedMethod; }
        set {
              base.ModifiedMethod = value;
        }
      }
    #endregion Properties

    #region Methods
    public override void AcceptChanges() {
      base.AcceptChanges();

        // Source is written only after the base frame has accepted its own fields.
        ModifiedMethod.Source = tbSource.Text;
    }

    protected override void InitControlsValues() {
        base.InitControlsValues();

        tbSource.Text = ModifiedMethod.Source;
    }

    protected override void SetParameterControlsDataBindings() {
      base.SetParameterControlsDataBindings();

      // Both boxes bind to the parameter that is current when this runs. The true argument turns
      // on formatting for the binding.
      tbParameterDBType.DataBindings.Add(new Binding("Text", methodParameterBindingSource.Current, "DbType", true));
      tbParameterSource.DataBindings.Add(new Binding("Text", methodParameterBindingSource.Current, "Source", true));
    }

    #endregion Methods

    #region Component Designer generated code

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.TextBox tbSource;
    private System.Windows.Forms.TextBox tbParameterDBType;
    private System.Windows.Forms.Label lbParameterSource;
    private System.Windows.Forms.TextBox tbParameterSource;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.tbSource = new System.Windows.Forms.TextBox();
      this.tbParameterDBType = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Label lbSource = new System.Windows.Forms.Label();
      System.Windows.Forms.Label lbDBType = new System.Windows.Forms.Label();
      this.lbParameterSource = new System.Windows.Forms.Label();
      this.tbParameterSource = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).BeginInit();
      this.tpGeneral.SuspendLayout();
      this.tpParameters.SuspendLayout();
      this.gbParameterSettings.SuspendLayout();
      this.SuspendLayout();
      // 
      // methodParameterBindingSource
      // 
      this.methodParameterBindingSource.DataSource = typeof(LinqMethodParameter);
      // 
      // tpGeneral
      // 
      this.tpGeneral.Controls.Add(this.tbSource);
      this.tpGeneral.Controls.Add(lbSource);
      this.tpGeneral.Controls.SetChildIndex(lbSource, 0);
      this.tpGeneral.Controls.SetChildIndex(this.tbSource, 0);
      // 
      // tpParameters
      // 
      this.tpParameters.Controls.SetChildIndex(this.lsbParameters, 0);
      this.tpParameters.Controls.SetChildIndex(this.gbParameterSettings, 0);
      // 
      // gbParameterSettings
      // 
      this.gbParameterSettings.Controls.Add(lbDBType);
      this.gbParameterSettings.Controls.Add(this.tbParameterDBType);
      this.gbParameterSettings.Controls.SetChildIndex(this.tbParameterDBType, 0);
      this.gbParameterSettings.Controls.SetChildIndex(lbDBType, 0);
      this.gbParameterSettings.Controls.Add(this.tbParameterSource);
      this.gbParameterSettings.Controls.Add(this.lbParameterSource);
      this.gbParameterSettings.Controls.SetChildIndex(this.lbParameterSource, 0);
      this.gbParameterSettings.Controls.SetChildIndex(this.tbParameterSource, 0);
      // 
      // lbSource
      // 
      lbSource.AutoSize = true;
      lbSource.Location = new System.Drawing.Point(10, 40);
      lbSource.Name = "lbSource";
      lbSource.Size = new System.Drawing.Size(44, 13);
      lbSource.TabIndex = 2;
      lbSource.Text = "&Source:";
      // 
      // tbSource
      // 
      this.tbSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbSource.Location = new System.Drawing.Point(54, 37);
      this.tbSource.Name = "tbSource";
      this.tbSource.Size = new System.Drawing.Size(211, 21);
      this.tbSource.TabIndex = 3;
      // 
      // lbParameterSource
      // 
      this.lbParameterSource.AutoSize = true;
      this.lbParameterSource.Location = new System.Drawing.Point(6, 126);
      this.lbParameterSource.Name = "lbParameterSource";
      this.lbParameterSource.Size = new System.Drawing.Size(44, 13);
      this.lbParameterSource.TabIndex = 8;
      this.lbParameterSource.Text = "&Source:";
      // 
      // tbParameterSource
      // 
      this.tbParameterSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbParameterSource.Location = new System.Drawing.Point(73, 122);
      this.tbParameterSource.Name = "tbSource";
      this.tbParameterSource.Size = new System.Drawing.Size(242, 21);
      this.tbParameterSource.TabIndex = 9;
      // 
      // lbDBType
      // 
      lbDBType.AutoSize = true;
      lbDBType.Location = new System.Drawing.Point(6, 98);
      lbDBType.Name = "lbDBType";
      lbDBType.Size = new System.Drawing.Size(48, 13);
      lbDBType.TabIndex = 6;
      lbDBType.Text = "Db&Type:";
      // 
      // tbParameterDBType
      // 
      this.tbParameterDBType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbParameterDBType.Location = new System.Drawing.Point(73, 95);
      this.tbParameterDBType.Name = "tbParameterDBType";
      this.tbParameterDBType.Size = new System.Drawing.Size(242, 21);
      this.tbParameterDBType.TabIndex = 7;
      // 
      // LinqMethodFrame
      // 
      this.HelpKeyword = HelpKeywords.LinqMethodEditor;
      this.Name = "LinqMethodFrame";
      ((System.ComponentModel.ISupportInitialize)(this.methodParameterBindingSource)).EndInit();
      this.tpGeneral.ResumeLayout(false);
      this.tpGeneral.PerformLayout();
      this.tpParameters.ResumeLayout(false);
      this.tpParameters.PerformLayout();
      this.gbParameterSettings.ResumeLayout(false);
      this.gbParameterSettings.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
