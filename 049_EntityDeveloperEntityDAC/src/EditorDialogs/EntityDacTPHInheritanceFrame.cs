using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
  public class EntityDacTPHInheritanceFrame : FixedUserControl
  {
    private EntityInheritance modifiedInheritance = null;      
    private EntityClass baseClass;
    private EntityClass derivedClass;

    public EntityDacTPHInheritanceFrame()
    {
      InitializeComponent();     
    }

    public EntityInheritance ModifiedInheritance
    {
      get {return modifiedInheritance;}
      set {modifiedInheritance = value;}
    }

    public void InitFrame()
    {
      baseClass = (EntityClass)modifiedInheritance.BaseClass;
      derivedClass = (EntityClass)modifiedInheritance.DerivedClass;
      cbDiscrProp.SelectedItem = modifiedInheritance.DiscriminatorProperty;
      cbInheritDefault.SelectedItem = modifiedInheritance.InheritanceDefault;
      cbBaseDiscrValue.Text = modifiedInheritance.BaseClassDiscriminatorValue != null ? modifiedInheritance.BaseClassDiscriminatorValue.ToString() : string.Empty;
      cbDerivDiscrValue.Text = modifiedInheritance.DerivedClassDiscriminatorValue != null ? modifiedInheritance.DerivedClassDiscriminatorValue.ToString() : string.Empty;
    }

    public void AcceptChanges()
    {
      modifiedInheritance.InheritanceDefault = CurrentContext.Classes.FirstOrDefault(c => c.Name == cbInheritDefault.Text) as EntityClass;
      modifiedInheritance.DiscriminatorProperty = cbDiscrProp.SelectedItem as EntityProperty;
      modifiedInheritance.BaseClassDiscriminatorValue = cbBaseDiscrValue.Text;
      modifiedInheritance.DerivedClassDiscriminatorValue = cbDerivDiscrValue.Text;
      if (CurrentContext.Inheritances.Contains(modifiedInheritance))
        EntityInheritance.SyncTPHInheritance(modifiedInheritance);
    }
    
    public void BaseClassChanged(EntityClass cls)
    {
      baseClass = cls;
      FillInheritanceDefaultList();
      cbDiscrProp.Items.Clear();
      EntityClass curClass = cls;
      while(curClass.BaseInheritance != null)
        curClass = curClass.BaseInheritance.BaseClass as EntityClass;
      foreach (EntityProperty prop in curClass.Properties)
          cbDiscrProp.Items.Add(prop);
    }

    public void DerivedClassChanged(EntityClass cls)
    {
      derivedClass = cls;
      FillInheritanceDefaultList();
    }

    private void FillInheritanceDefaultList()
    {
      cbInheritDefault.Items.Clear();
      if(CurrentContext.Inheritances.Contains(modifiedInheritance))
      {
        foreach (EntityClass cls in modifiedInheritance.GetAllClassesInChain())
          cbInheritDefault.Items.Add(cls);
      }
      else if(derivedClass != null && baseClass != null)
      {
        if(derivedClass.DerivedInheritances.Count > 0)
        {
          foreach (EntityInheritance inheritance in derivedClass.DerivedInheritances)
            foreach (EntityClass cls in inheritance.GetAllClassesInChain())
              cbInheritDefault.Items.Add(cls);
        }
        else
          cbInheritDefault.Items.Add(derivedClass);

        if(baseClass.BaseInheritance != null)
        {
          foreach (EntityClass cls in baseClass.BaseInheritance.GetAllClassesInChain())
            cbInheritDefault.Items.Add(cls);
        }
        else
          cbInheritDefault.Items.Add(baseClass);
      }
      
    }

    private EntityContextModel CurrentContext
    {
        get { return this.modifiedInheritance.Model as EntityContextModel; }
    }

    #region Component Designer generated code
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lbBaseDiscrValue;
    private System.Windows.Forms.Label lbDerivDiscrValue;
    private System.Windows.Forms.Label lbDiscrProp;
    private System.Windows.Forms.Label lbInheritDefault;
    private System.Windows.Forms.ComboBox cbDiscrProp;
    private System.Windows.Forms.ComboBox cbInheritDefault;
    private System.Windows.Forms.TextBox cbBaseDiscrValue;
    private System.Windows.Forms.TextBox cbDerivDiscrValue;
    
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.lbBaseDiscrValue = new System.Windows.Forms.Label();
        this.lbDerivDiscrValue = new System.Windows.Forms.Label();
        this.lbDiscrProp = new System.Windows.Forms.Label();
        this.lbInheritDefault = new System.Windows.Forms.Label();
        this.cbDiscrProp = new System.Windows.Forms.ComboBox();
        this.cbInheritDefault = new System.Windows.Forms.ComboBox();
        this.cbBaseDiscrValue = new System.Windows.Forms.TextBox();
        this.cbDerivDiscrValue = new System.Windows.Forms.TextBox();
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
        // cbBaseDiscrValue
        // 
        this.cbBaseDiscrValue.Location = new System.Drawing.Point(10, 67);
        this.cbBaseDiscrValue.Name = "cbBaseDiscrValue";
        this.cbBaseDiscrValue.Size = new System.Drawing.Size(185, 20);
        this.cbBaseDiscrValue.TabIndex = 9;
        // 
        // cbDerivDiscrValue
        // 
        this.cbDerivDiscrValue.Location = new System.Drawing.Point(213, 67);
        this.cbDerivDiscrValue.Name = "cbDerivDiscrValue";
        this.cbDerivDiscrValue.Size = new System.Drawing.Size(185, 20);
        this.cbDerivDiscrValue.TabIndex = 11;
        // 
        // EntityDacTPHInheritanceFrame
        // 
        this.Controls.Add(this.cbDerivDiscrValue);
        this.Controls.Add(this.cbBaseDiscrValue);
        this.Controls.Add(this.cbInheritDefault);
        this.Controls.Add(this.cbDiscrProp);
        this.Controls.Add(this.lbInheritDefault);
        this.Controls.Add(this.lbDiscrProp);
        this.Controls.Add(this.lbDerivDiscrValue);
        this.Controls.Add(this.lbBaseDiscrValue);
        this.Name = "EntityDacTPHInheritanceFrame";
        this.Size = new System.Drawing.Size(408, 90);
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
  }
}
