using System.Windows.Forms;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Linq;

namespace EntityDeveloper.EditorDialogs.Linq
{
  internal partial class LinqConnectInheritanceFrame : LinqInheritanceFrame
  {
    #region Code from Visual Studio Designer

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label lbInheritenceType;
    private System.Windows.Forms.ComboBox cbInheritenceType;
    private LinqTPTInheritanceFrame TPTInheritanceFrame;

    public LinqConnectInheritanceFrame()
      : base()
    {
      InitializeComponent();
      HelpKeyword = HelpKeywords.LinqConnect_InheritanceMapping;
      cbInheritenceType.Items.AddRange(new string[] { Inheritance.TypeDescriptions[(int) InheritanceType.TPH], Inheritance.TypeDescriptions[(int) InheritanceType.TPT] });
    }

    public override LinqInheritance ModifiedInheritance
    {
      get { return base.ModifiedInheritance; }
      set
      {
        if (value != null)
        {
          base.ModifiedInheritance = value;
          TPTInheritanceFrame.ModifiedInheritance = (LinqConnectInheritance)value;
          if (ModifiedInheritance.BaseClass != null)
            TPTInheritanceFrame.InitFrame();
          cbInheritenceType.SelectedItem = Inheritance.TypeDescriptions[(int) value.Type];
        }
      }
    }

    private void cbInheritenceType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (!string.IsNullOrEmpty(cbInheritenceType.SelectedItem as string))
      {
        switch (TypeFromText((string)cbInheritenceType.SelectedItem))
        {
          case InheritanceType.TPH:
            TPHInheritanceFrame.Visible = true;
            TPTInheritanceFrame.Visible = false;
            break;
          case InheritanceType.TPT:
            TPTInheritanceFrame.Visible = true;
            TPHInheritanceFrame.Visible = false;
            break;
        }
      }
    }

    private InheritanceType TypeFromText(string text)
    {
      if (text == Inheritance.TypeDescriptions[(int) InheritanceType.TPH])
        return InheritanceType.TPH;
      if (text == Inheritance.TypeDescriptions[(int) InheritanceType.TPT])
        return InheritanceType.TPT;

      throw new System.NotSupportedException("InheritanceType");
    }

    public override void AcceptChanges()
    {
      base.AcceptChanges();
      ModifiedInheritance.Type = TypeFromText((string)cbInheritenceType.SelectedItem);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbInheritenceType = new System.Windows.Forms.Label();
      this.cbInheritenceType = new System.Windows.Forms.ComboBox();
      this.TPTInheritanceFrame = new EntityDeveloper.EditorDialogs.Linq.LinqTPTInheritanceFrame();
      this.SuspendLayout();
      // 
      // TPHInheritanceFrame
      // 
      this.TPHInheritanceFrame.Location = new System.Drawing.Point(0, 110);
      this.TPHInheritanceFrame.Size = new System.Drawing.Size(410, 90);
      this.TPHInheritanceFrame.TabIndex = 6;
      this.TPHInheritanceFrame.Visible = false;
      // 
      // lbBaseClass
      // 
      this.lbBaseClass.Location = new System.Drawing.Point(10, 63);
      this.lbBaseClass.TabIndex = 2;
      // 
      // lbDerivedClass
      // 
      this.lbDerivedClass.Location = new System.Drawing.Point(213, 63);
      this.lbDerivedClass.TabIndex = 4;
      // 
      // cbDerivedClass
      // 
      this.cbDerivedClass.Location = new System.Drawing.Point(213, 79);
      this.cbDerivedClass.TabIndex = 5;
      // 
      // cbBaseClass
      // 
      this.cbBaseClass.Location = new System.Drawing.Point(10, 79);
      this.cbBaseClass.TabIndex = 3;
      // 
      // lbInheritenceType
      // 
      this.lbInheritenceType.AutoSize = true;
      this.lbInheritenceType.Location = new System.Drawing.Point(10, 14);
      this.lbInheritenceType.Name = "lbInheritenceType";
      this.lbInheritenceType.Size = new System.Drawing.Size(89, 13);
      this.lbInheritenceType.TabIndex = 0;
      this.lbInheritenceType.Text = "Inheritence &Type";
      // 
      // cbInheritenceType
      // 
      this.cbInheritenceType.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
      this.cbInheritenceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbInheritenceType.FormattingEnabled = true;
      this.cbInheritenceType.Location = new System.Drawing.Point(10, 30);
      this.cbInheritenceType.Name = "cbInheritenceType";
      this.cbInheritenceType.Size = new System.Drawing.Size(185, 21);
      this.cbInheritenceType.TabIndex = 1;
      this.cbInheritenceType.SelectedIndexChanged += new System.EventHandler(this.cbInheritenceType_SelectedIndexChanged);
      // 
      // TPTInheritanceFrame
      // 
      this.TPTInheritanceFrame.Location = new System.Drawing.Point(0, 110);
      this.TPTInheritanceFrame.ModifiedInheritance = null;
      this.TPTInheritanceFrame.Name = "TPTInheritanceFrame";
      this.TPTInheritanceFrame.Size = new System.Drawing.Size(408, 109);
      this.TPTInheritanceFrame.TabIndex = 7;
      this.TPTInheritanceFrame.Visible = false;
      // 
      // LinqConnectInheritanceFrame
      // 
      this.Controls.Add(this.TPTInheritanceFrame);
      this.Controls.Add(this.cbInheritenceType);
      this.Controls.Add(this.lbInheritenceType);
      this.Name = "LinqConnectInheritanceFrame";
      this.Size = new System.Drawing.Size(410, 218);
      this.Controls.SetChildIndex(this.lbInheritenceType, 0);
      this.Controls.SetChildIndex(this.cbInheritenceType, 0);
      this.Controls.SetChildIndex(this.TPTInheritanceFrame, 0);
      this.Controls.SetChildIndex(this.TPHInheritanceFrame, 0);
      this.Controls.SetChildIndex(this.lbBaseClass, 0);
      this.Controls.SetChildIndex(this.lbDerivedClass, 0);
      this.Controls.SetChildIndex(this.cbDerivedClass, 0);
      this.Controls.SetChildIndex(this.cbBaseClass, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #endregion
  }
}
