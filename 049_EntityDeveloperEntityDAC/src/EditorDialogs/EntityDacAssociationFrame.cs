/*
 * Edits one EntityAssociation for EntityDAC on top of the shared association frame, adding per-end
 * relation class, access, name and delay-loaded controls and a cardinality list.
 * InitControlsValues points srcAssociation at the association, fills both class lists from the
 * model and subscribes the cardinality handler only after the initial cardinality is set, so the
 * first load does not run it. Moving into or out of ManyToMany clears link columns, join table and
 * end properties, then swaps the relation-properties grid for the embedded many-to-many frame.
 * AcceptChanges checks both end names before writing access values and calling the base.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using EntityDeveloper.EditorDialogs;
using Devart.Shell.Controls;
using EntityDeveloper.Core;
using EntityDeveloper.Core.ModelView;
using EntityDeveloper.Core.ModelMeta;
using EntityDeveloper.Code;
using EntityDeveloper.Core.ModelFirst;
using EntityDeveloper.Code.CodeLanguage;
using EntityDeveloper.Core.Forms;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.Core.Lib;
using EntityDeveloper.Core.ModelFirst.Specific;

#endregion

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
  public partial class EntityDacAssociationFrame : EntityDeveloper.EditorDialogs.AssociationFrame
  {
    public EntityDacAssociationFrame()
    {
      InitializeComponent();
      // AcceptChanges turns the selected text back into a MemberAccess with Enum.Parse, so every
      // item must be an exact enum name.
      cbAccess1.Items.AddRange(new string[] { MemberAccess.Public.ToString(), MemberAccess.Friend.ToString(),
        MemberAccess.Private.ToString() });
      cbAccess2.Items.AddRange(new string[] { MemberAccess.Public.ToString(), MemberAccess.Friend.ToString(),
        MemberAccess.Private.ToString() });
      // InitControlsValues selects an item by casting the cardinality to int, which relies on the
      // enum values running from zero without gaps in the order GetNames returns them.
      cbCardinality.Items.AddRange(GetSupportedCardinality());
    }

    #region Methods

    private string[] GetSupportedCardinality()
    {
      return Enum.GetNames(typeof(AssociationCardinality));
    }

    /// <summary>
    /// Starts from the base foreign-key property and resets it to a private, writable, non-unique
    /// member with no default value, no auto-sync and no version role, so none of these settings
    /// from the base version carry over.
    /// </summary>
    protected override Property CreateFKProperty(Property pkProperty)
    {
      EntityProperty prop = (EntityProperty)base.CreateFKProperty(pkProperty);
      prop.Access = MemberAccess.Private;

      prop.Unique = false;
      prop.IsUniqueKeyPart = false;
      prop.ReadOnly = false;
      prop.AutoSync = EntityPropertyAutoSync.Never;
      prop.DefaultValue = null;
      prop.IsVersion = false;

      return prop;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The as-cast yields null if the base holds an association of another type.
    /// </summary>
    public EntityAssociation ModifiedAssociation
    {
      get { return base.ModifiedAssociation as EntityAssociation; }
      set { base.ModifiedAssociation = value; }
    }

    #endregion

    #region Inherited Members

    protected override void InitControlsValues()
    {
      // Set first so the designer bindings for both end names and delay-loaded boxes read this
      // association.
      srcAssociation.DataSource = ModifiedAssociation;

      cbAccess1.Text = ModifiedAssociation.Parent.Access.ToString();
      cbAccess2.Text = ModifiedAssociation.Child.Access.ToString();
      cbCardinality.SelectedIndex = (int)ModifiedAssociation.Cardinality;
      // Both lists get the same classes and show them sorted; they are only refilled when the
      // association belongs to a model.
      if (ModifiedAssociation.Model != null)
      {
        cbClass1.Items.Clear();
        cbClass2.Items.Clear();
        foreach (EntityClass cls in ModifiedAssociation.Model.Classes)
        {
          cbClass1.Items.Add(cls);
          cbClass2.Items.Add(cls);
        }
      }
      // Selecting an item raises ParentClassChanged or ChildClassChanged. With no class set, End 1
      // takes the first sorted class and End 2 the second when there are at least two, so a new
      // association starts between two different classes.
      if (ModifiedAssociation.Parent.RelationClass != null)
        cbClass1.SelectedItem = ModifiedAssociation.Parent.RelationClass;
      else
        cbClass1.SelectedIndex = 0;

      if (ModifiedAssociation.Child.RelationClass != null)
        cbClass2.SelectedItem = ModifiedAssociation.Child.RelationClass;
      else
        cbClass2.SelectedIndex = (cbClass2.Items.Count > 1) ? 1 : 0;

      // An association without a name, whose classes were already set, is named here.
      if (this.ModifiedAssociation.Name == string.Empty)
        ModifiedAssociation.RefreshNewName();

      base.InitControlsValues();

      // The base call runs before the subscription, so the selection made above does not reach
      // cbCardinality_SelectedIndexChanged on this call.
      this.cbCardinality.SelectedIndexChanged += new EventHandler(cbCardinality_SelectedIndexChanged);
      this.manyToManyFrame.ModifiedAssociation = this.ModifiedAssociation;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Splits the width between the two group boxes. Example: Width 555 gives gbParent 277-10-5-1 =
    /// 261, gbChild 260 placed at x 277+5-1 = 281, the designer layout. The many-to-many frame gets
    /// the same widths and x position so its columns line up with the ends above.
    /// </summary>
    private void AssociationFrame_Resize(object sender, EventArgs e)
    {
      gbParent.Width = Width / 2 - 10/*Left offset*/ - 5/*space between gbParent and gbChild*/ - 1/*border*/;
      gbChild.Width = gbParent.Width - 1/*border*/;
      gbChild.Location = new Point(Width / 2 + 5 - 1/*border*/, gbChild.Top);

      cbCardinality.Width = cbClass1.Width + /*left offset for gbChild*/10 + /*border*/4;
      manyToManyFrame.SetLinqTableTextboxWidth(cbCardinality.Width);

      manyToManyFrame.SetViewParentWidth(gbParent.Width);
      manyToManyFrame.SetViewChildWidth(gbChild.Width);
      manyToManyFrame.SetViewChildXLocation(gbChild.Location.X);
    }

    /// <summary>
    /// Returns early when the selection already matches the stored class, which also makes the
    /// selection in InitControlsValues harmless. Otherwise it stores the class, refreshes names and
    /// refills End 1 properties in both this grid and the many-to-many frame.
    /// </summary>
    private void ParentClassChanged(object sender, EventArgs e)
    {
      if (ModifiedAssociation.Parent.RelationClass == cbClass1.SelectedItem as EntityClass)
        return;

      ModifiedAssociation.Parent.RelationClass = cbClass1.SelectedItem as EntityClass;

      RefreshValidNames();
      FillParentProperties();
      this.manyToManyFrame.FillParentProperties();
    }

    private void ChildClassChanged(object sender, EventArgs e)
    {
      if (ModifiedAssociation.Child.RelationClass == cbClass2.SelectedItem as EntityClass)
        return;

      ModifiedAssociation.Child.RelationClass = cbClass2.SelectedItem as EntityClass;

      RefreshValidNames();
      FillChildProperties();
      this.manyToManyFrame.FillChildProperties();
    }

    /// <summary>
    /// Copies the current end names into the text boxes, then asks the association to regenerate
    /// its own name.
    /// </summary>
    private void RefreshValidNames()
    {
      tbName1.Text = ModifiedAssociation.Parent.Name;
      tbName2.Text = ModifiedAssociation.Child.Name;
      ModifiedAssociation.RefreshNewName();
    }

    /// <summary>
    /// If either name check throws, the error is shown and DialogResult becomes None, so the dialog
    /// stays open and the access values and base changes are not written.
    /// </summary>
    public override void AcceptChanges()
    {
      try
      {
        CheckPropertyFromTextBox(ModifiedAssociation.Parent, "Name", tbName1, null);
        CheckPropertyFromTextBox(ModifiedAssociation.Child, "Name", tbName2, null);
      }
      catch (Exception ex)
      {
        Messages.ShowError(Windows.DialogOwner, ex);
        GetBaseDialog.DialogResult = DialogResult.None;
        return;
      }
      ModifiedAssociation.Parent.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), cbAccess1.Text);
      ModifiedAssociation.Child.Access = (MemberAccess)Enum.Parse(typeof(MemberAccess), cbAccess2.Text);

      base.AcceptChanges();
    }
    #endregion

    #region ModelFirst related methods

    /// <summary>
    /// Unquotes the primary key's source column, passes it with the key property name and both
    /// class names to the model-first naming setting, and quotes the result if the server requires
    /// it.
    /// </summary>
    protected override void InitForeignKeyColumnName(Property newProp, Property pkProperty)
    {
      ServerInfoBase serverInfo = Services.GetModelMappingSyncService(Model).ModelMapper.ServerInfo;
      ((EntityProperty)newProp).Source = serverInfo.QuoteIfNeed(Model.Settings.ModelFirstSettings.
        GetForeignKeyColumnName(pkProperty.Name, serverInfo.UnQuoteName(((EntityProperty)pkProperty).Source), 
        pkProperty.ParentClass.Name, newProp.ParentClass.Name));
    }
    #endregion

    #region ManyToMany

    /// <summary>
    /// Index -1 means no selection and is ignored. The mapping is cleared only when ManyToMany is
    /// entered or left: OneToMany to OneToOne keeps it, OneToMany to ManyToMany clears it. The old
    /// value is read before assignment so CardinalityChanged can compare.
    /// </summary>
    private void cbCardinality_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (cbCardinality.SelectedIndex == -1)
        return;
      AssociationCardinality oldCardinality = ModifiedAssociation.Cardinality;
      AssociationCardinality newCardinality = (AssociationCardinality)Enum.Parse(typeof(AssociationCardinality),
                (string)cbCardinality.Items[cbCardinality.SelectedIndex]);
      if ((oldCardinality == AssociationCardinality.ManyToMany && newCardinality != AssociationCardinality.ManyToMany) ||
          (oldCardinality != AssociationCardinality.ManyToMany && newCardinality == AssociationCardinality.ManyToMany))
        ClearAssociationMapping();
      ModifiedAssociation.Cardinality = newCardinality;
      CardinalityChanged(oldCardinality, ModifiedAssociation.Cardinality);
    }

    /// <summary>
    /// Gives each end a fresh empty link-column list, empties the join table and removes the end
    /// properties.
    /// </summary>
    private void ClearAssociationMapping()
    {
      ModifiedAssociation.Parent.LinkColumns = new List<string>();
      ModifiedAssociation.Child.LinkColumns = new List<string>();
      ModifiedAssociation.JoinTable = "";

      ModifiedAssociation.Parent.Properties.Clear();
      ModifiedAssociation.Child.Properties.Clear();
    }

    /// <summary>
    /// ManyToMany mapping is written by the embedded frame; any other cardinality drops link
    /// columns and join table first, then lets the base write the relation properties.
    /// </summary>
    protected override void AcceptReleationPropertiesChanges()
    {
      if (ModifiedAssociation.Cardinality == AssociationCardinality.ManyToMany)
        this.manyToManyFrame.AcceptChanges();
      else
      {
        ModifiedAssociation.Parent.LinkColumns = new List<string>();
        ModifiedAssociation.Child.LinkColumns = new List<string>();
        ModifiedAssociation.JoinTable = "";

        base.AcceptReleationPropertiesChanges();
      }
    }

    /// <summary>
    /// Entering ManyToMany empties and disables the properties grid and shows the embedded frame in
    /// its place. Leaving ManyToMany reruns InitControlsValues to reload the controls, then hides
    /// the frame. The add-foreign-properties box is enabled only for new OneToMany associations.
    /// </summary>
    private void CardinalityChanged(AssociationCardinality oldCardinality, AssociationCardinality newCardinality)
    {
      if (newCardinality == AssociationCardinality.ManyToMany)
      {
        ClearReleationPropertiesGrid();
        InitReleationPropertiesGridState(false);

        manyToManyFrame.ShowFrame();
        dgViewProperties.Visible = false;
      }
      else
      {
        if (oldCardinality == AssociationCardinality.ManyToMany)
          this.InitControlsValues();

        manyToManyFrame.HideFrame();
        this.dgViewProperties.Visible = true;
      }

      if (IsNewAssociation)
        chkAddForeignProperties.Enabled = newCardinality == AssociationCardinality.OneToMany;

      if (CheckAddForeignProperty())
        InitReleationPropertiesGridState(false);
      else
        InitReleationPropertiesGridState(true);
    }

    /// <summary>
    /// Chooses between the disabled grid plus embedded frame for ManyToMany and the base grid for
    /// every other cardinality.
    /// </summary>
    protected override void InitReleationPropertiesGrid()
    {
      if (ModifiedAssociation.Cardinality == AssociationCardinality.ManyToMany)
      {
        InitReleationPropertiesGridState(false);
        this.manyToManyFrame.Visible = true;
        dgViewProperties.Visible = false;
      }
      else
      {
        base.InitReleationPropertiesGrid();
        this.dgViewProperties.Visible = true;
      }
    }
    #endregion

    /// <summary>
    /// After focus leaves a name box it stops raising validation events; both names are checked in
    /// AcceptChanges instead.
    /// </summary>
    private void tbName_Leave(object sender, EventArgs e)
    {
      ((TextBox)sender).CausesValidation = false;
    }
  }
}
