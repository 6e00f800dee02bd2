/*
 * Edits one LINQ inheritance link between a base class and a derived class, while the nested
 * LinqTPHInheritanceFrame edits its discriminator settings. Setting ModifiedInheritance passes the
 * same inheritance to the nested frame and fills the base list with the model's classes sorted by
 * name. It then selects the current ends and finally calls InitFrame. Picking a base class refills
 * the derived list with classes that would not get a second parent or form a cycle. Both selection
 * changes reach the nested frame through virtual hooks. AcceptChanges writes the chosen ends back
 * and then lets the nested frame commit its fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Data;
using EntityDeveloper.Linq.Design;
using EntityDeveloper.Linq;
using EntityDeveloper;
using ORMCommon = EntityDeveloper.Common;
namespace EntityDeveloper.EditorDialogs.Linq {
  public class LinqInheritanceFrame : BaseDialogFrame {

    public LinqInheritanceFrame()
      : base("Inheritance Editor") {
      InitializeComponent();
    }


    #region Properties

    private LinqInheritance eyElement = null;
    public virtual LinqInheritance ModifiedInheritance {
      get { return eyElement; }
      set {
        // A null value is ignored, so the inheritance bound before stays in place.
        if (value == null) return;
        eyElement = value;
        // The nested frame must hold the inheritance before any selection below changes, because
        // its change handlers read the model through it.
        TPHInheritanceFrame.ModifiedInheritance = eyElement;
        cbBaseClass.Items.Clear();
        List<LinqClass> linqClasses = new List<LinqClass>();
        foreach (LinqClass cls in eyElement.Model.Classes) {
          linqClasses.Add(cls);
        }
        linqClasses.Sort(delegate(LinqClass class1, LinqClass class2) {
          return class1.Name.CompareTo(class2.Name);
        });
        cbBaseClass.Items.AddRange(linqClasses.ToArray());
        // Setting the base selection raises SelectedIndexChanged, which fills the derived list and
        // notifies the nested frame. A new inheritance gets the alphabetically first class as
        // base.
        if (eyElement.BaseClass == null) {
          if (eyElement.Model.Classes.Count > 0)
            cbBaseClass.SelectedIndex = 0;
        } else {
          cbBaseClass.SelectedItem = eyElement.BaseClass;
          // The derived list was already filled by the base selection handler, so this only picks
          // the stored derived class in it.
          cbDerivedClass.SelectedItem = eyElement.DerivedClass;
        }
        // Runs last because the base change handler clears the nested frame's discriminator list,
        // and InitFrame then selects the stored values in the refilled lists.
        TPHInheritanceFrame.InitFrame();
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Throws EDApplicationException when either list is empty. Each class is found by comparing
    /// model class names with the combo text. With duplicate names the first class in the model
    /// wins, and with no match the end becomes null.
    /// </summary>
    public override void AcceptChanges() {
      if (string.IsNullOrEmpty(cbBaseClass.Text)) {
        throw new EDApplicationException("Base class cannot be empty.");
      }
      if (string.IsNullOrEmpty(cbDerivedClass.Text)) {
        throw new EDApplicationException("Derived class cannot be empty.");
      }
      eyElement.BaseClass = eyElement.Model.Classes.FirstOrDefault(cls => cls.Name == cbBaseClass.Text) as LinqClass;
      eyElement.DerivedClass = eyElement.Model.Classes.FirstOrDefault(cls => cls.Name == cbDerivedClass.Text) as LinqClass;
      // The nested frame commits after the ends are written, so its propagation step sees the new
      // ends.
      AcceptFrameChanges();
    }

    protected virtual void AcceptFrameChanges() {
      TPHInheritanceFrame.AcceptChanges();
    }

    #endregion

    #region EventHandlers

    private void cbBaseClass_SelectedIndexChanged(object sender, EventArgs e) {
      // The index is -1 after the setter clears the items, and then there is nothing to refill.
      if (cbBaseClass.SelectedIndex == -1) return;
      FillDerivedClassComboBox();
      RefreshFrameWhenBaseClassChanged(cbBaseClass.SelectedItem as LinqClass);
    }

    private void cbDerivedClass_SelectedIndexChanged(object sender, EventArgs e) {
      RefreshFrameWhenDerivedClassChanged(cbDerivedClass.SelectedItem as LinqClass);
    }

    protected virtual void RefreshFrameWhenBaseClassChanged(LinqClass cls) {
      TPHInheritanceFrame.BaseClassChanged(cls);
    }

    protected virtual void RefreshFrameWhenDerivedClassChanged(LinqClass cls) {
      TPHInheritanceFrame.DerivedClassChanged(cls);
    }

    private void LinqInheritanceFrame_ParentChanged(object sender, EventArgs e) {
      Form parentForm = this.Parent?.FindForm();
      if (parentForm != null) {
        // Gives the hosting form a fixed dialog border whenever this frame is placed in one.
        parentForm.FormBorderStyle = FormBorderStyle.FixedDialog;
      }
    }


    #endregion


    /// <summary>
    /// Builds the derived candidates for the selected base. It skips the base itself, any class
    /// already derived in some inheritance of the model, and any ancestor of the base. Example:
    /// with B deriving from A and C deriving from B, choosing C as base excludes B (already
    /// derived) and A (found by walking up from C).
    /// </summary>
    private void FillDerivedClassComboBox() {
      cbDerivedClass.Items.Clear();
      List<LinqClass> variants = new List<LinqClass>();

      LinqClass currentBaseClass = cbBaseClass.SelectedItem as LinqClass;
      if (currentBaseClass == null) return;

      foreach (LinqClass cls in eyElement.Model.Classes) {
        if (cls == currentBaseClass) continue;
        // Skip classes that are already derived in another inheritance.
        bool breakCircular = false;
        foreach (Inheritance inheritance in eyElement.Model.Inheritances) {
          if (((LinqInheritance)inheritance).DerivedClass == cls) {
            breakCircular = true;
            break;
          }
        }
        if (!breakCircular) {

          breakCircular = false;
          // Look for inheritance cycle that would be created by the newly created opbject
          LinqInheritance currentInheritance = currentBaseClass.BaseInheritance;
          // When the base's own parent link is the one being edited, the walk is skipped.
          if (currentInheritance != eyElement) {
            while (currentInheritance != null) {
              if (currentInheritance.BaseClass == cls) {
                breakCircular = true;
                break;
              } else {
                currentInheritance = currentInheritance.BaseClass.BaseInheritance as LinqInheritance;
              }
            }
          }
          if (!breakCircular) {
            variants.Add(cls);
          }
        }
      }

      // The current derived class was skipped above because this very inheritance derives it, so
      // it is added back unless it is now the base.
      if (eyElement.DerivedClass != null && eyElement.DerivedClass != currentBaseClass && !variants.Contains(eyElement.DerivedClass as LinqClass))
        variants.Add(eyElement.DerivedClass as LinqClass);
      variants.Sort(delegate(LinqClass class1, LinqClass class2) {
        return class1.Name.CompareTo(class2.Name);
      });
      cbDerivedClass.Items.AddRange(variants.ToArray());
      // Keeps the previous derived class selected unless it became the base; otherwise the first
      // candidate is chosen.
      cbDerivedClass.SelectedItem = (eyElement.DerivedClass != currentBaseClass) ? eyElement.DerivedClass : null;
      if (cbDerivedClass.SelectedItem == null && cbDerivedClass.Items.Count > 0)
        cbDerivedClass.SelectedIndex = 0;
    }

    #region InheritancesEnds

    private bool eyEditableInheritanceEnds = true;
    public bool EditableInheritanceEnds {
      get { return eyEditableInheritanceEnds; }
      set {
        // Controls are touched only on a real change. The default is true, so all four start
        // enabled.
        if (eyEditableInheritanceEnds != value) {
          eyEditableInheritanceEnds = value;
          SetEditableInheritanceEnds(value);
        }
      }
    }

    private void SetEditableInheritanceEnds(bool value) {
      lbBaseClass.Enabled = value;
      cbBaseClass.Enabled = value;
      lbDerivedClass.Enabled = value;
      cbDerivedClass.Enabled = value;
    }

    #endregion InheritancesEnds

    #region Component Designer generated code

    private System.ComponentModel.IContainer components = null;
    protected LinqTPHInheritanceFrame TPHInheritanceFrame;
    protected System.Windows.Forms.Label lbBaseClass;
    protected System.Windows.Forms.Label lbDerivedClass;
    protected System.Windows.Forms.ComboBox cbDerivedClass;
    protected System.Windows.Forms.ComboBox cbBaseClass;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.lbBaseClass = new System.Windows.Forms.Label();
      this.lbDerivedClass = new System.Windows.Forms.Label();
      this.cbDerivedClass = new System.Windows.Forms.ComboBox();
      this.cbBaseClass = new System.Windows.Forms.ComboBox();
      this.TPHInheritanceFrame = new LinqTPHInheritanceFrame();
      this.SuspendLayout();
      // 
      // lbBaseClass
      // 
      this.lbBaseClass.AutoSize = true;
      this.lbBaseClass.Location = new System.Drawing.Point(10, 14);
      this.lbBaseClass.Name = "lbBaseClass";
      this.lbBaseClass.Size = new System.Drawing.Size(62, 13);
      this.lbBaseClass.TabIndex = 0;
      this.lbBaseClass.Text = "&Base Class:";
      // 
      // lbDerivedClass
      // 
      this.lbDerivedClass.AutoSize = true;
      this.lbDerivedClass.Location = new System.Drawing.Point(213, 14);
      this.lbDerivedClass.Name = "lbDerivedClass";
      this.lbDerivedClass.Size = new System.Drawing.Size(76, 13);
      this.lbDerivedClass.TabIndex = 2;
      this.lbDerivedClass.Text = "&Derived Class:";
      // 
      // cbDerivedClass
      // 
      this.cbDerivedClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbDerivedClass.Location = new System.Drawing.Point(213, 30);
      this.cbDerivedClass.Name = "cbDerivedClass";
      this.cbDerivedClass.Size = new System.Drawing.Size(185, 21);
      this.cbDerivedClass.TabIndex = 3;
      this.cbDerivedClass.SelectedIndexChanged += new System.EventHandler(this.cbDerivedClass_SelectedIndexChanged);
      // 
      // cbBaseClass
      // 
      this.cbBaseClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbBaseClass.Location = new System.Drawing.Point(10, 30);
      this.cbBaseClass.Name = "cbBaseClass";
      this.cbBaseClass.Size = new System.Drawing.Size(185, 21);
      this.cbBaseClass.TabIndex = 1;
      this.cbBaseClass.SelectedIndexChanged += new System.EventHandler(this.cbBaseClass_SelectedIndexChanged);
      // 
      // TPHInheritanceFrame
      // 
      this.TPHInheritanceFrame.Location = new System.Drawing.Point(0, 62);
      this.TPHInheritanceFrame.ModifiedInheritance = null;
      this.TPHInheritanceFrame.Name = "TPHInheritanceFrame";
      this.TPHInheritanceFrame.Size = new System.Drawing.Size(408, 90);
      this.TPHInheritanceFrame.TabIndex = 4;
      // 
      // LinqInheritanceFrame
      // 
      this.Controls.Add(this.TPHInheritanceFrame);
      this.Controls.Add(this.cbBaseClass);
      this.Controls.Add(this.cbDerivedClass);
      this.Controls.Add(this.lbDerivedClass);
      this.Controls.Add(this.lbBaseClass);
      this.HelpKeyword = HelpKeywords.LinqInheritanceEditor;
      this.Name = "LinqInheritanceFrame";
      this.Size = new System.Drawing.Size(410, 155);
      this.ParentChanged += new System.EventHandler(this.LinqInheritanceFrame_ParentChanged);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
