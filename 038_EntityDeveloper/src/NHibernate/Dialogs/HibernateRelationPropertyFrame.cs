/*
 * Edits one end of an association in a Hibernate model: the related class, its multiplicity,
 * whether the property is generated, the collection and index types, the constrained, inverse and
 * separate-FK flags, and what the foreign key references. The constructor swaps two designer combo
 * boxes for DevExpress popup editors that host type pickers. Load copies the model into the
 * controls while isLoading holds back UpdateUI, then refreshes once. Each control handler writes
 * straight into relationProperty and raises MultiplicityChanged, MappingChanged or OppositeChanged
 * for the host. UpdateUI shows only the panels that fit the current combination and shrinks the
 * frame to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using Devart.Shell;
using EntityDeveloper.NHibernate.Dialogs.PropertyEditors;
using EntityDeveloper.Designer;

namespace EntityDeveloper.NHibernate.Dialogs
{
  public class HibernateRelationPropertyFrame: FixedUserControl
  {
    /// <summary>
    /// The association end being edited; handlers write to it as each control changes, so the model
    /// is updated live.
    /// </summary>
    private HibernateRelationProperty relationProperty;
    /// <summary>
    /// True only inside Load, so that handlers fired by filling the controls reach UpdateUI and
    /// return before any panel is shown or hidden.
    /// </summary>
    private bool isLoading;
    /// <summary>
    /// Popup editor that replaces the hidden designer combo cbIndexType; it picks the index type,
    /// or the collection id type for Idbag.
    /// </summary>
    private PopupContainerEdit cbIndexType2;
    private HibernateTypeControl hibernateTypeControl1;
    /// <summary>
    /// The index picker's initial ShowComplexTypes, kept so Map, List and Array can restore it
    /// after Idbag has switched it off.
    /// </summary>
    private bool indexShowComplexTypes;
    /// <summary>
    /// Popup editor that stands in for the hidden combo cbClass and chooses the related class.
    /// </summary>
    private PopupContainerEdit cbClass2;
    private HibernateTypeControl hibernateClassTypeControl2;
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.CheckBox cbGeneric;
    private System.Windows.Forms.Label lbNavigation1;
    private System.Windows.Forms.ComboBox cbClass;
    private System.Windows.Forms.ComboBox cbMultiplicity;
    private System.Windows.Forms.CheckBox cbGenerate;
    private System.Windows.Forms.ComboBox cbCollectionType;
    private System.Windows.Forms.Label label1;
    private FixedPanel panel1;
    private FixedPanel pnMany;
    private FixedPanel pnConstrained;
    private System.Windows.Forms.CheckBox cbConstrained;
    private FixedPanel pnInverse;
    private System.Windows.Forms.CheckBox cbInverse;
    private System.Windows.Forms.ComboBox cbIndexType;
    private System.Windows.Forms.Label label2;
    private FixedPanel pnForeignKey;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.ComboBox cbProperty;
    private System.Windows.Forms.RadioButton rbProperty;
    private System.Windows.Forms.RadioButton rbPrimaryKey;
    public System.Windows.Forms.TextBox tbPropertyName;
    private System.Windows.Forms.CheckBox cbSeparateFK;

    public HibernateRelationPropertyFrame(HibernateRelationProperty relationProperty)
    {
      InitializeComponent();
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

      this.relationProperty = relationProperty;
      // The class picker offers classes and, optionally, complex types, but no simple, enum or
      // custom types, because the chosen value is cast to BaseClass.
      hibernateClassTypeControl2 = new HibernateTypeControl(null);
      hibernateClassTypeControl2.Dock = DockStyle.Fill;
      hibernateClassTypeControl2.ShowClasses = true;
      hibernateClassTypeControl2.ShowComplexTypes = ShowComplexTypes;
      hibernateClassTypeControl2.ShowSimpleHibernateTypes = false;
      hibernateClassTypeControl2.ShowEnumTypes = false;
      hibernateClassTypeControl2.ShowCustom = false;
      PopupContainerControl popup = new PopupContainerControl();
      popup.Controls.Add(hibernateClassTypeControl2);
      // cbClass stays only as a layout template: cbClass2 copies its location, size, anchor and
      // tab index.
      cbClass.Visible = false;
      cbClass2 = new PopupContainerEdit();
      cbClass2.LookAndFeel.UseDefaultLookAndFeel = false;
      cbClass2.LookAndFeel.Style = LookAndFeelStyle.Style3D;
      cbClass2.Properties.PopupControl = popup;
      cbClass2.Location = cbClass.Location;
      cbClass2.Size = cbClass.Size;
      cbClass2.Anchor = cbClass.Anchor;
      cbClass2.TabIndex = cbClass.TabIndex;
      // Popup seeds the picker from the model, QueryResultValue turns the picker's selection into
      // EditValue when the popup closes, and EditValueChanged applies it to the model.
      cbClass2.Popup += new EventHandler(cbClass2_Popup);
      cbClass2.QueryResultValue += new QueryResultValueEventHandler(cbClass2_QueryResultValue);
      cbClass2.EditValueChanged += new EventHandler(cbClass2_EditValueChanged);
      panel1.Controls.Add(cbClass2);

      hibernateTypeControl1 = new HibernateTypeControl(null);
      hibernateTypeControl1.ShowClasses = true;
      indexShowComplexTypes = hibernateTypeControl1.ShowComplexTypes;
      hibernateTypeControl1.Dock = DockStyle.Fill;
      popup = new PopupContainerControl();
      popup.Controls.Add(hibernateTypeControl1);
      cbIndexType2 = new PopupContainerEdit();
      cbIndexType2.LookAndFeel.UseDefaultLookAndFeel = false;
      cbIndexType2.LookAndFeel.Style = LookAndFeelStyle.Style3D;
      cbIndexType2.Properties.PopupControl = popup;
      cbIndexType2.Location = this.cbIndexType.Location;
      // The index type reaches the model inside QueryResultValue itself; no EditValueChanged
      // handler is attached to this editor.
      cbIndexType2.QueryResultValue += new QueryResultValueEventHandler(hibernateTypeControl_QueryResultValue);
      cbIndexType.Visible = false;
      pnMany.Controls.Add(cbIndexType2);
    }

    /// <summary>
    /// The setter only swaps the edited end; it does not reload any control.
    /// </summary>
    public HibernateRelationProperty RelationProperty
    {
      get { return relationProperty; }
      set { relationProperty = value; }
    }
    /// <summary>
    /// Passes straight through to the class picker and decides whether a complex type can be chosen
    /// as the related class.
    /// </summary>
    public bool ShowComplexTypes
    {
      get { return hibernateClassTypeControl2.ShowComplexTypes; }
      set { hibernateClassTypeControl2.ShowComplexTypes = value; }
    }

    /// <summary>
    /// MultiplicityChanged comes only from the multiplicity combo, MappingChanged after any mapping
    /// value changes, and OppositeChanged when a change can affect the other end.
    /// </summary>
    public delegate void FrameChangedHandler(HibernateRelationPropertyFrame sender);
    public event FrameChangedHandler MultiplicityChanged;
    public event FrameChangedHandler MappingChanged;
    public event FrameChangedHandler OppositeChanged;

    private void HibernateRelationPropertyFrame_Load(object sender, EventArgs e)
    {
      // Index 0 is One and index 1 is Many; the same mapping is used when loading and in the
      // multiplicity handler.
      cbMultiplicity.Items.Add(MultiplicityConverter.ToString(Multiplicity.One));
      cbMultiplicity.Items.Add(MultiplicityConverter.ToString(Multiplicity.Many));
      foreach (HibernateCollectionType ct in Enum.GetValues(typeof(HibernateCollectionType)))
        cbCollectionType.Items.Add(ct);

      hibernateTypeControl1.Model = (HibernateContextModel)relationProperty.Model;

      isLoading = true;
      try
      {
        hibernateClassTypeControl2.Model = (HibernateContextModel)relationProperty.Model;
        hibernateClassTypeControl2.SelectedType = relationProperty.RelationClass;
        // This raises cbClass2_EditValueChanged. The class is unchanged, so it only refreshes the
        // name and the cbProperty list, which must be filled before PropertyRef is selected below.
        cbClass2.EditValue = relationProperty.RelationClass;
        // Fires the multiplicity handler, which syncs the checkboxes; its UpdateUI call returns
        // early because isLoading is set.
        cbMultiplicity.SelectedIndex = relationProperty.Multiplicity == Multiplicity.Many ? 1 : 0;
        cbGenerate.Checked = relationProperty.Generate;
        // A non-null PropertyRef means the key references a unique property. Checking rbProperty
        // enables cbProperty through the shared radio handler.
        if (relationProperty.PropertyRef != null)
        {
          rbProperty.Checked = true;
          cbProperty.SelectedItem = relationProperty.PropertyRef;
        }
        else
          rbPrimaryKey.Checked = true;
      }
      finally
      {
        isLoading = false;
      }
      // One layout pass after the guard is cleared.
      UpdateUI();
    }

    private void cbGenerate_CheckedChanged(object sender, EventArgs e)
    {
      // Snapshot so the events fire only when the model value actually changed, not when the
      // setter threw or left it as it was.
      bool lastGenerate = relationProperty.Generate;
      try
      {
        relationProperty.Generate = cbGenerate.Checked;
      }
      catch (Exception ex)
      {
        ServiceManager.Messages.ShowError(this, ex);
        // Puts the checkbox back to the model's value after the error is shown.
        cbGenerate.Checked = relationProperty.Generate;
      }
      if (relationProperty.Generate != lastGenerate)
      {
        MappingChanged(this);
        UpdateUI();
        OppositeChanged(this);
      }
    }

    private void cbClass2_EditValueChanged(object sender, EventArgs e)
    {
      try
      {
        BaseClass type = (BaseClass)cbClass2.EditValue;
        // A null EditValue is ignored, leaving the model and the lists untouched.
        if (type == null)
          return;
        // Thrown here so the catch below shows the message and puts the editor back to the stored
        // class.
        if (type is ComplexType && relationProperty.OppositeRelationProperty.RelationClass is ComplexType)
          throw new EDApplicationException("Association cannot have complex types at both of its ends.");

        if (type != relationProperty.RelationClass)
        {
          relationProperty.RelationClass = type;
          // A complex type at this end turns one side's generation off. If the opposite end is
          // generated and this end is the association's Parent, this end stops generating;
          // otherwise, if this end is generated and is the Child, the opposite end stops.
          if (type is ComplexType)
          {
            if (relationProperty.OppositeRelationProperty.Generate && relationProperty.Association.Parent == relationProperty)
            {
              relationProperty.Generate = false;
            }
            else if (relationProperty.Generate && relationProperty.Association.Child == relationProperty)
            {
              relationProperty.OppositeRelationProperty.Generate = false;
            }
          }
          MappingChanged(this);
          UpdateUI();
          OppositeChanged(this);
        }

        // Reread after a class change; the labels and the unique-property list are rebuilt for the
        // new class even when it did not change.
        tbPropertyName.Text = relationProperty.Name;
        rbPrimaryKey.Text = string.Format("Primary key of {0}", type.Name);
        rbProperty.Text = string.Format("Unique property of {0}", type.Name);
        cbProperty.Items.Clear();
        // A HibernateClass contributes AllProperties, any other type its Properties; primary-key
        // and version properties are never offered.
        foreach (HibernateProperty property in type is HibernateClass ? ((HibernateClass)type).AllProperties : type.Properties.ToList())
          if (!property.PrimaryKey && !property.Version)
            cbProperty.Items.Add(property);
      }
      catch (EDApplicationException ex)
      {
        ServiceManager.Messages.ShowError(this, ex);
        cbClass2.EditValue = relationProperty.RelationClass;
      }
    }

    private void cbClass2_Popup(object sender, EventArgs e)
    {
      // Each time the popup opens, the picker starts from the class stored in the model.
      hibernateClassTypeControl2.SelectedType=relationProperty.RelationClass;
    }

    private void cbClass2_QueryResultValue(object sender, QueryResultValueEventArgs e)
    {
      e.Value = hibernateClassTypeControl2.SelectedType;
    }

    private void cbMultiplicity_SelectedIndexChanged(object sender, EventArgs e)
    {
      Multiplicity multiplicity = this.cbMultiplicity.SelectedIndex == 0 ? Multiplicity.One : Multiplicity.Many;
      if (multiplicity != this.relationProperty.Multiplicity)
      {
        try
        {
          this.relationProperty.Multiplicity = multiplicity;
        }
        catch (Exception ex)
        {
          ServiceManager.Messages.ShowError(this, ex);
          // Undo on failure and return before any event or UI refresh.
          cbMultiplicity.SelectedIndex = this.relationProperty.Multiplicity == Multiplicity.One ? 0 : 1;
          return;
        }
        this.MultiplicityChanged(this);
        this.OppositeChanged(this);
        this.MappingChanged(this);
      }
      tbPropertyName.Text = relationProperty.Name;
      // Many syncs Generic and Inverse. One syncs Constrained and calls its handler directly,
      // because CheckedChanged does not fire when the value is unchanged, and cbSeparateFK still
      // needs its enabled state set.
      if (relationProperty.Multiplicity == Multiplicity.Many)
      {
        cbGeneric.Checked = relationProperty.Generic;
        cbInverse.Checked = relationProperty.Inverse;
      }
      else
      {
        cbConstrained.Checked = relationProperty.Constrained;
        cbConstrained_CheckedChanged(null, null);
      }
      UpdateUI();
    }

    public void UpdateUI()
    {
      // Skipped during Load; Load calls this itself once the controls are filled.
      if (isLoading)
        return;
      HibernateRelationProperty opposite = (HibernateRelationProperty)relationProperty.OppositeRelationProperty;

      if (relationProperty.Multiplicity == Multiplicity.Many)
      {
        cbCollectionType.Items.Clear();
        // Idbag is listed unless the opposite end is One and the related class is not a complex
        // type. For example, an entity class with a One opposite end drops Idbag.
        foreach (HibernateCollectionType ct in Enum.GetValues(typeof(HibernateCollectionType)))
          if (ct != HibernateCollectionType.Idbag || relationProperty.OppositeRelationProperty.Multiplicity != Multiplicity.One ||
            (ct == HibernateCollectionType.Idbag && relationProperty.OppositeRelationProperty.Multiplicity == Multiplicity.One && (relationProperty.RelationClass is ComplexType)))
            cbCollectionType.Items.Add(ct);
        // Idbag is no longer allowed in that case, so the model itself is moved to Bag before the
        // selection is set.
        if (relationProperty.OppositeRelationProperty.Multiplicity == Multiplicity.One && relationProperty.CollectionType == HibernateCollectionType.Idbag &&
          !(relationProperty.RelationClass is ComplexType))
          relationProperty.CollectionType = HibernateCollectionType.Bag;
        // Raises cbCollectionType_SelectedIndexChanged, which configures the index picker for the
        // collection type.
        cbCollectionType.SelectedItem = relationProperty.CollectionType;
      }
      cbGenerate.Checked = relationProperty.Generate;

      bool generateChecked = cbGenerate.Checked;
      // Shown for a generated Many end unless the related class is a complex type and the opposite
      // end is also Many.
      pnMany.Visible = generateChecked && relationProperty.Multiplicity == Multiplicity.Many &&
          ((!(relationProperty.RelationClass is ComplexType) ||
          relationProperty.Multiplicity != Multiplicity.Many || opposite.Multiplicity != Multiplicity.Many));
      // Constrained applies only to a generated one-to-one end whose related class is an entity.
      pnConstrained.Visible = generateChecked && !(relationProperty.RelationClass is ComplexType) && relationProperty.Multiplicity == Multiplicity.One &&
        opposite.Multiplicity == Multiplicity.One;

      cbConstrained.Checked = relationProperty.Constrained;
      // Inverse needs both ends generated, this end Many, an opposite class that is not complex,
      // and the same complex-type rule as pnMany.
      pnInverse.Visible = generateChecked && opposite.Generate && relationProperty.Multiplicity == Multiplicity.Many &&
            !(opposite.RelationClass is ComplexType) && (!(relationProperty.RelationClass is ComplexType) ||
            relationProperty.Multiplicity != Multiplicity.Many || opposite.Multiplicity != Multiplicity.Many);
      cbInverse.Checked = relationProperty.Inverse;
      // Depends only on the opposite end being Many and an entity related class, not on Generate.
      this.pnForeignKey.Visible = opposite.Multiplicity == Multiplicity.Many && !(relationProperty.RelationClass is ComplexType);

      // The panels dock to the top, so hidden ones take no space. Height becomes the bottom of the
      // lowest visible child, or 0 when none is visible.
      Height = Controls.Cast<Control>().Max(x => x.Visible ? x.Bottom : 0);
    }

    private void cbCollectionType_SelectedIndexChanged(object sender, EventArgs e)
    {
      // SelectedItem is null after the list is cleared in UpdateUI; in that case only the
      // dependent controls are refreshed.
      if (cbCollectionType.SelectedItem != null)
      {
        HibernateCollectionType collectionType = (HibernateCollectionType)cbCollectionType.SelectedItem;
        if (collectionType != relationProperty.CollectionType)
        {
          try
          {
            relationProperty.CollectionType = collectionType;
          }
          catch (EDApplicationException)
          {
            // Restores the combo to the model's type, then rethrows so the error leaves the event
            // handler.
            cbCollectionType.SelectedItem = relationProperty.CollectionType;
            throw;
          }
          MappingChanged(this);
        }
      }
      // Array never allows the Generic option.
      cbGeneric.Enabled = relationProperty.CollectionType != HibernateCollectionType.Array;
      switch (relationProperty.CollectionType)
      {
        // Indexed collections. List and Array accept only integer index types, while Map accepts
        // any type, including classes.
        case HibernateCollectionType.Map:
        case HibernateCollectionType.List:
        case HibernateCollectionType.Array:
        {
          cbIndexType2.Enabled = true;
          hibernateTypeControl1.ShowClasses = true;
          hibernateTypeControl1.ShowComplexTypes = indexShowComplexTypes;
          hibernateTypeControl1.IntegerTypesOnly = relationProperty.CollectionType != HibernateCollectionType.Map;
          hibernateTypeControl1.SelectedType = relationProperty.IndexType;
          cbIndexType2.EditValue = relationProperty.IndexType;
          break;
        }
        // For Idbag the same picker edits the collection id type, limited to non-class,
        // non-complex types.
        case HibernateCollectionType.Idbag:
          {
            cbIndexType2.Enabled = true;
            hibernateTypeControl1.IntegerTypesOnly = false;
            hibernateTypeControl1.ShowClasses = false;
            hibernateTypeControl1.ShowComplexTypes = false;
            hibernateTypeControl1.SelectedType = relationProperty.CollectionId.Type;
            cbIndexType2.EditValue = relationProperty.CollectionId.Type;
            break;
          }
        default:
        {
          cbIndexType2.Enabled = false;
          // The editor is cleared, but the model's IndexType is left as it is.
          cbIndexType2.Text = "";
          break;
        }
      }
    }

    private void cbGeneric_CheckedChanged(object sender, EventArgs e)
    {
      // Written without a comparison, an event or error handling.
      relationProperty.Generic = cbGeneric.Checked;
    }

    private void cbConstrained_CheckedChanged(object sender, EventArgs e)
    {
      bool constrained = cbConstrained.Checked;
      if (constrained != relationProperty.Constrained)
      {
        relationProperty.Constrained = constrained;
        OppositeChanged(this);
      }
      if (relationProperty.Constrained)
      {
        cbSeparateFK.Enabled = true;
        cbSeparateFK.Checked = relationProperty.SeparateFK;
      }
      else
      {
        // Clearing the checkbox fires cbSeparateFK_CheckedChanged, which also sets SeparateFK to
        // false in the model.
        cbSeparateFK.Enabled = false;
        cbSeparateFK.Checked = false;
      }
    }

    private void cbInverse_CheckedChanged(object sender, EventArgs e)
    {
      bool inverse = cbInverse.Checked;
      if (inverse != relationProperty.Inverse)
      {
        relationProperty.Inverse = inverse;
        OppositeChanged(this);
      }
    }

    private void rbPrimaryKey_CheckedChanged(object sender, EventArgs e)
    {
      // Shared by both radio buttons. Leaving the unique-property option sets the index to -1, and
      // cbProperty_SelectedIndexChanged then clears PropertyRef.
      cbProperty.Enabled = rbProperty.Checked;
      if (!cbProperty.Enabled)
        cbProperty.SelectedIndex = -1;
    }

    private void cbProperty_SelectedIndexChanged(object sender, EventArgs e)
    {
      // A null item means no referenced property, which stores null in PropertyRef.
      HibernateProperty prop = (HibernateProperty)cbProperty.SelectedItem;
      if (prop != relationProperty.PropertyRef)
      {
        relationProperty.PropertyRef = prop;
        MappingChanged(this);
      }
    }

    private void hibernateTypeControl_QueryResultValue(object sender, QueryResultValueEventArgs e)
    {
      // Idbag stores the type as the collection id; every other collection stores it as the index
      // type. MappingChanged fires even when the type is the same.
      if (relationProperty.CollectionType == HibernateCollectionType.Idbag)
      {
        relationProperty.CollectionId.Type = hibernateTypeControl1.SelectedType;
        e.Value = relationProperty.CollectionId.Type;
      }
      else
      {
        relationProperty.IndexType = hibernateTypeControl1.SelectedType;
        e.Value = relationProperty.IndexType;
      }
      MappingChanged(this);
    }

    private void cbSeparateFK_CheckedChanged(object sender, EventArgs e)
    {
      bool separateFk = cbSeparateFK.Checked;
      if (separateFk != relationProperty.SeparateFK)
      {
        relationProperty.SeparateFK = separateFk;
        MappingChanged(this);
      }
    }

    /// <summary>
    /// Validation for the host: when the foreign key is set to reference a unique property but none
    /// is selected, it focuses the combo and throws.
    /// </summary>
    public void Check()
    {
      if (pnForeignKey.Visible && rbProperty.Checked && cbProperty.SelectedItem == null)
      {
        cbProperty.Focus();
        throw new EDApplicationException("Property is not selected");
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Panels docked Top are laid out in reverse order of adding, so from the top they read panel1,
    /// pnConstrained, pnInverse, pnMany, pnForeignKey.
    /// </summary>
    private void InitializeComponent()
    {
      this.cbGeneric = new System.Windows.Forms.CheckBox();
      this.tbPropertyName = new System.Windows.Forms.TextBox();
      this.lbNavigation1 = new System.Windows.Forms.Label();
      this.cbClass = new System.Windows.Forms.ComboBox();
      this.cbMultiplicity = new System.Windows.Forms.ComboBox();
      this.cbGenerate = new System.Windows.Forms.CheckBox();
      this.cbCollectionType = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.panel1 = new FixedPanel();
      this.pnMany = new FixedPanel();
      this.cbIndexType = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.pnConstrained = new FixedPanel();
      this.cbConstrained = new System.Windows.Forms.CheckBox();
      this.pnInverse = new FixedPanel();
      this.cbInverse = new System.Windows.Forms.CheckBox();
      this.pnForeignKey = new FixedPanel();
      this.label3 = new System.Windows.Forms.Label();
      this.cbProperty = new System.Windows.Forms.ComboBox();
      this.rbProperty = new System.Windows.Forms.RadioButton();
      this.rbPrimaryKey = new System.Windows.Forms.RadioButton();
      this.cbSeparateFK = new System.Windows.Forms.CheckBox();
      System.Windows.Forms.Label lbClass = new System.Windows.Forms.Label();
      System.Windows.Forms.Label lbMultiplicity1 = new System.Windows.Forms.Label();
      this.panel1.SuspendLayout();
      this.pnMany.SuspendLayout();
      this.pnConstrained.SuspendLayout();
      this.pnInverse.SuspendLayout();
      this.pnForeignKey.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbClass
      // 
      lbClass.AutoSize = true;
      lbClass.Location = new System.Drawing.Point(3, 3);
      lbClass.Name = "lbClass";
      lbClass.Size = new System.Drawing.Size(35, 13);
      lbClass.TabIndex = 10;
      lbClass.Text = "Relation &Class:";
      // 
      // lbMultiplicity1
      // 
      lbMultiplicity1.AutoSize = true;
      lbMultiplicity1.Location = new System.Drawing.Point(3, 30);
      lbMultiplicity1.Name = "lbMultiplicity1";
      lbMultiplicity1.Size = new System.Drawing.Size(58, 13);
      lbMultiplicity1.TabIndex = 12;
      lbMultiplicity1.Text = "&Multiplicity:";
      // 
      // cbGeneric
      // 
      this.cbGeneric.AutoSize = true;
      this.cbGeneric.Location = new System.Drawing.Point(180, 2);
      this.cbGeneric.Name = "cbGeneric";
      this.cbGeneric.Size = new System.Drawing.Size(63, 17);
      this.cbGeneric.TabIndex = 19;
      this.cbGeneric.Text = "Generic";
      this.cbGeneric.UseVisualStyleBackColor = true;
      this.cbGeneric.CheckedChanged += new System.EventHandler(this.cbGeneric_CheckedChanged);
      // 
      // tbPropertyName
      // 
      this.tbPropertyName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.tbPropertyName.Location = new System.Drawing.Point(89, 54);
      this.tbPropertyName.Name = "tbPropertyName";
      this.tbPropertyName.Size = new System.Drawing.Size(191, 20);
      this.tbPropertyName.TabIndex = 15;
      // 
      // lbNavigation1
      // 
      this.lbNavigation1.AutoSize = true;
      this.lbNavigation1.Location = new System.Drawing.Point(3, 57);
      this.lbNavigation1.Name = "lbNavigation1";
      this.lbNavigation1.Size = new System.Drawing.Size(80, 13);
      this.lbNavigation1.TabIndex = 14;
      this.lbNavigation1.Text = "Property &Name:";
      // 
      // cbClass
      // 
      this.cbClass.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.cbClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbClass.Location = new System.Drawing.Point(89, 0);
      this.cbClass.Name = "cbClass";
      this.cbClass.Size = new System.Drawing.Size(191, 21);
      this.cbClass.TabIndex = 11;
      // 
      // cbMultiplicity
      // 
      this.cbMultiplicity.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.cbMultiplicity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbMultiplicity.FormattingEnabled = true;
      this.cbMultiplicity.Location = new System.Drawing.Point(89, 27);
      this.cbMultiplicity.Name = "cbMultiplicity";
      this.cbMultiplicity.Size = new System.Drawing.Size(191, 21);
      this.cbMultiplicity.TabIndex = 13;
      this.cbMultiplicity.SelectedIndexChanged += new System.EventHandler(this.cbMultiplicity_SelectedIndexChanged);
      // 
      // cbGenerate
      // 
      this.cbGenerate.Checked = true;
      this.cbGenerate.CheckState = System.Windows.Forms.CheckState.Checked;
      this.cbGenerate.Location = new System.Drawing.Point(6, 78);
      this.cbGenerate.Name = "cbGenerate";
      this.cbGenerate.Size = new System.Drawing.Size(159, 24);
      this.cbGenerate.TabIndex = 16;
      this.cbGenerate.Text = "&Generate related property";
      this.cbGenerate.UseVisualStyleBackColor = true;
      this.cbGenerate.CheckedChanged += new System.EventHandler(this.cbGenerate_CheckedChanged);
      // 
      // cbCollectionType
      // 
      this.cbCollectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbCollectionType.FormattingEnabled = true;
      this.cbCollectionType.Location = new System.Drawing.Point(88, 0);
      this.cbCollectionType.Name = "cbCollectionType";
      this.cbCollectionType.Size = new System.Drawing.Size(76, 21);
      this.cbCollectionType.TabIndex = 20;
      this.cbCollectionType.SelectedIndexChanged += new System.EventHandler(this.cbCollectionType_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(3, 3);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(79, 13);
      this.label1.TabIndex = 21;
      this.label1.Text = "Collection type:";
      // 
      // panel1
      // 
      this.panel1.Controls.Add(lbClass);
      this.panel1.Controls.Add(lbMultiplicity1);
      this.panel1.Controls.Add(this.cbGenerate);
      this.panel1.Controls.Add(this.cbMultiplicity);
      this.panel1.Controls.Add(this.cbClass);
      this.panel1.Controls.Add(this.lbNavigation1);
      this.panel1.Controls.Add(this.tbPropertyName);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(280, 108);
      this.panel1.TabIndex = 23;
      // 
      // pnMany
      // 
      this.pnMany.Controls.Add(this.cbIndexType);
      this.pnMany.Controls.Add(this.label2);
      this.pnMany.Controls.Add(this.label1);
      this.pnMany.Controls.Add(this.cbGeneric);
      this.pnMany.Controls.Add(this.cbCollectionType);
      this.pnMany.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnMany.Location = new System.Drawing.Point(0, 158);
      this.pnMany.Name = "pnMany";
      this.pnMany.Size = new System.Drawing.Size(280, 57);
      this.pnMany.TabIndex = 25;
      // 
      // cbIndexType
      // 
      this.cbIndexType.FormattingEnabled = true;
      this.cbIndexType.Location = new System.Drawing.Point(88, 27);
      this.cbIndexType.Name = "cbIndexType";
      this.cbIndexType.Size = new System.Drawing.Size(121, 21);
      this.cbIndexType.TabIndex = 23;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(3, 30);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(59, 13);
      this.label2.TabIndex = 22;
      this.label2.Text = "Index type:";
      // 
      // pnConstrained
      // 
      this.pnConstrained.Controls.Add(this.cbSeparateFK);
      this.pnConstrained.Controls.Add(this.cbConstrained);
      this.pnConstrained.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnConstrained.Location = new System.Drawing.Point(0, 108);
      this.pnConstrained.Name = "pnConstrained";
      this.pnConstrained.Size = new System.Drawing.Size(280, 25);
      this.pnConstrained.TabIndex = 26;
      // 
      // cbConstrained
      // 
      this.cbConstrained.AutoSize = true;
      this.cbConstrained.Location = new System.Drawing.Point(6, 0);
      this.cbConstrained.Name = "cbConstrained";
      this.cbConstrained.Size = new System.Drawing.Size(82, 17);
      this.cbConstrained.TabIndex = 0;
      this.cbConstrained.Text = "Constrained";
      this.cbConstrained.UseVisualStyleBackColor = true;
      this.cbConstrained.CheckedChanged += new System.EventHandler(this.cbConstrained_CheckedChanged);
      // 
      // pnInverse
      // 
      this.pnInverse.Controls.Add(this.cbInverse);
      this.pnInverse.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnInverse.Location = new System.Drawing.Point(0, 133);
      this.pnInverse.Name = "pnInverse";
      this.pnInverse.Size = new System.Drawing.Size(280, 25);
      this.pnInverse.TabIndex = 27;
      // 
      // cbInverse
      // 
      this.cbInverse.AutoSize = true;
      this.cbInverse.Location = new System.Drawing.Point(6, 0);
      this.cbInverse.Name = "cbInverse";
      this.cbInverse.Size = new System.Drawing.Size(61, 17);
      this.cbInverse.TabIndex = 0;
      this.cbInverse.Text = "Inverse";
      this.cbInverse.UseVisualStyleBackColor = true;
      this.cbInverse.CheckedChanged += new System.EventHandler(this.cbInverse_CheckedChanged);
      // 
      // pnForeignKey
      // 
      this.pnForeignKey.Controls.Add(this.label3);
      this.pnForeignKey.Controls.Add(this.cbProperty);
      this.pnForeignKey.Controls.Add(this.rbProperty);
      this.pnForeignKey.Controls.Add(this.rbPrimaryKey);
      this.pnForeignKey.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnForeignKey.Location = new System.Drawing.Point(0, 215);
      this.pnForeignKey.Name = "pnForeignKey";
      this.pnForeignKey.Size = new System.Drawing.Size(280, 95);
      this.pnForeignKey.TabIndex = 28;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(3, 0);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(118, 13);
      this.label3.TabIndex = 24;
      this.label3.Text = "Foreign key references:";
      // 
      // cbProperty
      // 
      this.cbProperty.DisplayMember = "Name";
      this.cbProperty.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbProperty.Enabled = false;
      this.cbProperty.FormattingEnabled = true;
      this.cbProperty.Location = new System.Drawing.Point(23, 62);
      this.cbProperty.Name = "cbProperty";
      this.cbProperty.Size = new System.Drawing.Size(175, 21);
      this.cbProperty.TabIndex = 23;
      this.cbProperty.SelectedIndexChanged += new System.EventHandler(this.cbProperty_SelectedIndexChanged);
      // 
      // rbProperty
      // 
      this.rbProperty.AutoSize = true;
      this.rbProperty.Location = new System.Drawing.Point(6, 39);
      this.rbProperty.Name = "rbProperty";
      this.rbProperty.Size = new System.Drawing.Size(101, 17);
      this.rbProperty.TabIndex = 22;
      this.rbProperty.Text = "Unique Property";
      this.rbProperty.UseVisualStyleBackColor = true;
      this.rbProperty.CheckedChanged += new System.EventHandler(this.rbPrimaryKey_CheckedChanged);
      // 
      // rbPrimaryKey
      // 
      this.rbPrimaryKey.AutoSize = true;
      this.rbPrimaryKey.Checked = true;
      this.rbPrimaryKey.Location = new System.Drawing.Point(6, 16);
      this.rbPrimaryKey.Name = "rbPrimaryKey";
      this.rbPrimaryKey.Size = new System.Drawing.Size(80, 17);
      this.rbPrimaryKey.TabIndex = 21;
      this.rbPrimaryKey.TabStop = true;
      this.rbPrimaryKey.Text = "Primary Key";
      this.rbPrimaryKey.UseVisualStyleBackColor = true;
      this.rbPrimaryKey.CheckedChanged += new System.EventHandler(this.rbPrimaryKey_CheckedChanged);
      // 
      // cbSeparateFK
      // 
      this.cbSeparateFK.AutoSize = true;
      this.cbSeparateFK.Location = new System.Drawing.Point(103, 0);
      this.cbSeparateFK.Name = "cbSeparateFK";
      this.cbSeparateFK.Size = new System.Drawing.Size(128, 17);
      this.cbSeparateFK.TabIndex = 1;
      this.cbSeparateFK.Text = "Separate Foreign Key";
      this.cbSeparateFK.UseVisualStyleBackColor = true;
      this.cbSeparateFK.CheckedChanged += new System.EventHandler(this.cbSeparateFK_CheckedChanged);
      // 
      // HibernateRelationPropertyFrame
      // 
      this.Controls.Add(this.pnForeignKey);
      this.Controls.Add(this.pnMany);
      this.Controls.Add(this.pnInverse);
      this.Controls.Add(this.pnConstrained);
      this.Controls.Add(this.panel1);
      this.Name = "HibernateRelationPropertyFrame";
      this.Size = new System.Drawing.Size(280, 320);
      this.Load += new System.EventHandler(this.HibernateRelationPropertyFrame_Load);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.pnMany.ResumeLayout(false);
      this.pnMany.PerformLayout();
      this.pnConstrained.ResumeLayout(false);
      this.pnConstrained.PerformLayout();
      this.pnInverse.ResumeLayout(false);
      this.pnInverse.PerformLayout();
      this.pnForeignKey.ResumeLayout(false);
      this.pnForeignKey.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
