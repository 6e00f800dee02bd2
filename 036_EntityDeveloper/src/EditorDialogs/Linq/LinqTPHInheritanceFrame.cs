/*
 * Edits the table-per-hierarchy settings of one LINQ inheritance: the discriminator property, the
 * inheritance default class and the two discriminator values. The host sets ModifiedInheritance
 * and calls BaseClassChanged or DerivedClassChanged as its selection changes, then InitFrame to
 * show stored values. AcceptChanges checks the input and writes it back. aBaseClass and
 * aDerivedClass hold the host's current choice, which can differ from the stored ends until the
 * host accepts.
 */
using System;
using EntityDeveloper.Linq;
using EntityDeveloper;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ORMCommon = EntityDeveloper.Common;
using System.Linq;

namespace EntityDeveloper.EditorDialogs.Linq {
  public class LinqTPHInheritanceFrame : FixedUserControl {
    public LinqTPHInheritanceFrame()
      : base() {
      InitializeComponent();
    }

    private LinqInheritance inheritance;
    private LinqClass aBaseClass;
    private LinqClass aDerivedClass;

    #region Properties

    public LinqInheritance ModifiedInheritance {
      get { return inheritance; }
      set { inheritance = value; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Requires ModifiedInheritance to be set. The stored property and default are selected among
    /// the items the class-change handlers have already loaded.
    /// </summary>
    public void InitFrame() {
      aBaseClass = (LinqClass)inheritance.BaseClass;
      aDerivedClass = (LinqClass)inheritance.DerivedClass;
      cbDiscrProp.SelectedItem = inheritance.DiscriminatorProperty;
      cbInheritDefault.SelectedItem = inheritance.InheritanceDefault;
      // A null discriminator value is shown as an empty box.
      tbBaseDiscrValue.Text = inheritance.BaseClassDiscriminatorValue != null ? inheritance.BaseClassDiscriminatorValue.ToString() : string.Empty;
      tbDerivDiscrValue.Text = inheritance.DerivedClassDiscriminatorValue != null ? inheritance.DerivedClassDiscriminatorValue.ToString() : string.Empty;
    }

    /// <summary>
    /// Both values are checked before anything is written, so a rejected value leaves the
    /// inheritance unchanged. Settings are propagated only when the inheritance already belongs to
    /// the model.
    /// </summary>
    public void AcceptChanges() {
      CheckInheritanceValue(tbBaseDiscrValue);
      CheckInheritanceValue(tbDerivDiscrValue);
      // The default class is looked up by name in the model. The first match wins, and no match
      // stores null.
      inheritance.InheritanceDefault = CurrentContext.Classes.FirstOrDefault(cls => cls.Name == cbInheritDefault.Text) as LinqClass;
      inheritance.DiscriminatorProperty = cbDiscrProp.SelectedItem as LinqProperty;
      inheritance.BaseClassDiscriminatorValue = tbBaseDiscrValue.Text;
      inheritance.DerivedClassDiscriminatorValue = tbDerivDiscrValue.Text;
      if (CurrentContext.Inheritances.Contains(inheritance)) {
        LinqInheritance.PropagateDiscriminatorSettings(inheritance);
      }
    }

    /// <summary>
    /// Discriminator candidates are the properties of the hierarchy's root class. Example: if C
    /// derives from B and B from A, choosing C walks up to A and lists A's properties. cls must not
    /// be null.
    /// </summary>
    public void BaseClassChanged(LinqClass cls) {
      aBaseClass = cls;
      RefillInheritanceValues();
      cbDiscrProp.Items.Clear();
      LinqClass rootClass = cls;
      while (rootClass.BaseInheritance != null) {
        rootClass = rootClass.BaseInheritance.BaseClass as LinqClass;
      }
      foreach (LinqProperty prop in rootClass.Properties) {
        cbDiscrProp.Items.Add(prop);
      }
    }

    public void DerivedClassChanged(LinqClass cls) {
      aDerivedClass = cls;
      RefillInheritanceValues();
    }

    #endregion Methods

    private void RefillInheritanceValues() {
      cbInheritDefault.Items.Clear();
      // An inheritance already in the model offers its whole hierarchy. A new one offers the
      // hierarchies below the derived class and above the base, or each class alone when it has
      // none.
      if (CurrentContext.Inheritances.Contains(inheritance)) {
        foreach (LinqClass cls in inheritance.GetHierarchyClasses()) {
          cbInheritDefault.Items.Add(cls);
        }
      } else if (aDerivedClass != null && aBaseClass != null) {
        if (aDerivedClass.DerivedInheritances.Count != 0) {
          foreach (Inheritance i in aDerivedClass.DerivedInheritances) {
            foreach (LinqClass cls in ((LinqInheritance)i).GetHierarchyClasses()) {
              cbInheritDefault.Items.Add(cls);
            }
          }
        } else {
          cbInheritDefault.Items.Add(aDerivedClass);
        }
        if (aBaseClass.BaseInheritance != null) {
          foreach (LinqClass cls in aBaseClass.BaseInheritance.GetHierarchyClasses()) {
            cbInheritDefault.Items.Add(cls);
          }
        } else {
          cbInheritDefault.Items.Add(aBaseClass);

        }
      }
    }

    /// <summary>
    /// An empty value passes. A non-empty one must differ from the other box. When the property's
    /// Type is a string naming a type that Type.GetType resolves, the value must convert to that
    /// type. Guid is parsed by its constructor, because Convert.ChangeType does not turn strings
    /// into Guid. Example: type System.Int32 with value abc fails to convert and raises
    /// EDApplicationException.
    /// </summary>
    private void CheckInheritanceValue(object inheritObj) {
      string value = ((TextBox)inheritObj).Text;
      if(value!=string.Empty) {
        if(tbBaseDiscrValue.Text == tbDerivDiscrValue.Text) {
          throw new EDApplicationException("Base Class Discriminator Value and Derived Class Discriminator Value properties of Inheritance cannot contain the same value.");
        }
        LinqProperty discrProp = cbDiscrProp.SelectedItem as LinqProperty;
        if (discrProp != null && discrProp.Type != null && discrProp.Type is string) {
          Type prop = Type.GetType(discrProp.Type as string);
          if (prop != null) {
            try {
              if (prop == typeof(Guid)) {
                new Guid(value);
              } else {
                Convert.ChangeType(value, prop);
              }
            } catch {
              throw new EDApplicationException(string.Format("Value '{0}' is not valid for property '{1}' in inheritance relation.", value, discrProp.Name));
            }
          }
        }
      }
    }

    #region Properties

    private LinqContextModel CurrentContext {
      // Null when the inheritance's model is not a LinqContextModel.
      get { return inheritance.Model as LinqContextModel; }
    }

    #endregion Properties

    #region Component Designer generated code

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lbBaseDiscrValue;
    private System.Windows.Forms.Label lbDerivDiscrValue;
    private System.Windows.Forms.Label lbDiscrProp;
    private System.Windows.Forms.Label lbInheritDefault;
    private System.Windows.Forms.ComboBox cbDiscrProp;
    private System.Windows.Forms.ComboBox cbInheritDefault;
    private System.Windows.Forms.TextBox tbBaseDiscrValue;
    private System.Windows.Forms.TextBox tbDerivDiscrValue;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.lbBaseDiscrValue = new System.Windows.Forms.Label();
      this.lbDerivDiscrValue = new System.Windows.Forms.Label();
      this.lbDiscrProp = new System.Windows.Forms.Label();
      this.lbInheritDefault = new System.Windows.Forms.Label();
      this.cbDiscrProp = new System.Windows.Forms.ComboBox();
      this.cbInheritDefault = new System.Windows.Forms.ComboBox();
      this.tbBaseDiscrValue = new System.Windows.Forms.TextBox();
      this.tbDerivDiscrValue = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // lbBaseDiscrValue
      // 
      this.lbBaseDiscrValue.AutoSize = true;
      this.lbBaseDiscrValue.Location = new System.Drawing.Point(10, 51);
      this.lbBaseDiscrValue.Name = "lbBaseDiscrValue";
      this.lbBaseDiscrValue.Size = new System.Drawing.Size(155, 13);
      this.lbBaseDiscrValue.TabIndex = 8;
      this.lbBaseDiscrValue.Text = "Base &Class Discriminator Value:";
      // 
      // lbDerivDiscrValue
      // 
      this.lbDerivDiscrValue.AutoSize = true;
      this.lbDerivDiscrValue.Location = new System.Drawing.Point(213, 51);
      this.lbDerivDiscrValue.Name = "lbDerivDiscrValue";
      this.lbDerivDiscrValue.Size = new System.Drawing.Size(168, 13);
      this.lbDerivDiscrValue.TabIndex = 10;
      this.lbDerivDiscrValue.Text = "Derived Class Discriminator &Value:";
      // 
      // lbDiscrProp
      // 
      this.lbDiscrProp.AutoSize = true;
      this.lbDiscrProp.Location = new System.Drawing.Point(10, 0);
      this.lbDiscrProp.Name = "lbDiscrProp";
      this.lbDiscrProp.Size = new System.Drawing.Size(112, 13);
      this.lbDiscrProp.TabIndex = 4;
      this.lbDiscrProp.Text = "Discriminator &Property:";
      // 
      // lbInheritDefault
      // 
      this.lbInheritDefault.AutoSize = true;
      this.lbInheritDefault.Location = new System.Drawing.Point(213, 0);
      this.lbInheritDefault.Name = "lbInheritDefault";
      this.lbInheritDefault.Size = new System.Drawing.Size(100, 13);
      this.lbInheritDefault.TabIndex = 6;
      this.lbInheritDefault.Text = "&Inheritance Default:";
      // 
      // cbDiscrProp
      // 
      this.cbDiscrProp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbDiscrProp.Location = new System.Drawing.Point(10, 16);
      this.cbDiscrProp.Name = "cbDiscrProp";
      this.cbDiscrProp.Size = new System.Drawing.Size(185, 21);
      this.cbDiscrProp.TabIndex = 5;
      // 
      // cbInheritDefault
      // 
      this.cbInheritDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbInheritDefault.Location = new System.Drawing.Point(213, 16);
      this.cbInheritDefault.Name = "cbInheritDefault";
      this.cbInheritDefault.Size = new System.Drawing.Size(185, 21);
      this.cbInheritDefault.TabIndex = 7;
      // 
      // tbBaseDiscrValue
      // 
      this.tbBaseDiscrValue.Location = new System.Drawing.Point(10, 67);
      this.tbBaseDiscrValue.Name = "cbBaseDiscrValue";
      this.tbBaseDiscrValue.Size = new System.Drawing.Size(185, 20);
      this.tbBaseDiscrValue.TabIndex = 9;
      // 
      // tbDerivDiscrValue
      // 
      this.tbDerivDiscrValue.Location = new System.Drawing.Point(213, 67);
      this.tbDerivDiscrValue.Name = "cbDerivDiscrValue";
      this.tbDerivDiscrValue.Size = new System.Drawing.Size(185, 20);
      this.tbDerivDiscrValue.TabIndex = 11;
      // 
      // LinqTPHInheritanceFrame
      // 
      this.Controls.Add(this.tbDerivDiscrValue);
      this.Controls.Add(this.tbBaseDiscrValue);
      this.Controls.Add(this.cbInheritDefault);
      this.Controls.Add(this.cbDiscrProp);
      this.Controls.Add(this.lbInheritDefault);
      this.Controls.Add(this.lbDiscrProp);
      this.Controls.Add(this.lbDerivDiscrValue);
      this.Controls.Add(this.lbBaseDiscrValue);
      this.Name = "LinqTPHInheritanceFrame";
      this.Size = new System.Drawing.Size(408, 90);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
