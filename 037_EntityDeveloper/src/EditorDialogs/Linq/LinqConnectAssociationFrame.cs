/*
 * Edits an association in the model editor and adds a many-to-many mapping panel on top of the
 * shared association frame. When the cardinality is ManyToMany, the inherited relation-properties
 * grid and delete-rule controls are hidden and the embedded
 * LinqConnecManyToManyAssociationMapFrame is shown. For any other cardinality, the inherited grid
 * is shown and the panel is hidden. Changes to the parent class, the child class and the frame
 * size are passed on to the panel so its property lists and layout follow the base frame. On
 * accept, either the panel writes the mapping back, or the link columns and join table are cleared
 * before the base accept runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EntityDeveloper.Linq;

namespace EntityDeveloper.EditorDialogs.Linq
{
  public class LinqConnectAssociationFrame : LinqAssociationFrame
  {
		private System.ComponentModel.IContainer container;
		
		/// <summary>
		/// Panel that holds the many-to-many mapping; it starts hidden and is shown only when the
		/// cardinality is ManyToMany.
		/// </summary>
		private LinqConnecManyToManyAssociationMapFrame manyToManyFrame;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (container != null)
				{
					container.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
        /// <summary>
        /// Places the panel below the base controls at y=211 and hidden. The two SetChildIndex
        /// calls move the panel and then cbCardinality to the front of the z-order, so the combo
        /// stays topmost over the panel.
        /// </summary>
        private void InitializeComponent()
		{
            this.manyToManyFrame = new EntityDeveloper.EditorDialogs.LinqConnecManyToManyAssociationMapFrame();
			this.SuspendLayout();
			// 
			// manyToManyFrame
			// 
            this.manyToManyFrame.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.manyToManyFrame.Location = new System.Drawing.Point(0, 211);
            this.manyToManyFrame.ModifiedAssociation = null;
            this.manyToManyFrame.Name = "manyToManyFrame";
            this.manyToManyFrame.Size = new System.Drawing.Size(551, 150);
            this.manyToManyFrame.TabIndex = 9;
            this.manyToManyFrame.Visible = false;
			// 
			// dgViewProperties
			// 
            this.dgViewProperties.Size = new System.Drawing.Size(531, 115);
			// 
			// LinqConnectAssociationFrame
			// 
            this.Controls.Add(this.manyToManyFrame);
            this.Name = "LinqConnectAssociationFrame";
            this.MinimumSize = new Size(555, 376);
            this.Size = new System.Drawing.Size(555, 376);
            this.Controls.SetChildIndex(this.manyToManyFrame, 0);
            this.Controls.SetChildIndex(this.cbCardinality, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		
		public LinqConnectAssociationFrame()
		{
			InitializeComponent();
			
		}

    /// <summary>
    /// Offers every name of the LinqCardinality enum, ManyToMany included, which the base grid
    /// alone would not handle.
    /// </summary>
    public override string[] GetSupportedCardinality()
    {
      return Enum.GetNames(typeof (LinqCardinality));
    }

    protected override void InitControlsValues(){
      base.InitControlsValues();
      // Setting the panel's association reloads the panel when the value is non-null. The cast
      // throws InvalidCastException if the association is not a LinqConnectAssociation.
      manyToManyFrame.ModifiedAssociation = (LinqConnectAssociation) ModifiedAssociation;
    }

    protected override void InitReleationPropertiesGrid(){
      // Picks which editor the current cardinality needs. For ManyToMany, the base grid state is
      // reset and the panel takes its place.
      if (ModifiedAssociation.Cardinality != LinqCardinality.ManyToMany){
        base.InitReleationPropertiesGrid();
        dgViewProperties.Visible = true;
      }
      else{
        InitReleationPropertiesGridState(false);
        this.manyToManyFrame.Visible = true;
        cdDeleteRule.Visible = false;
        lbDeleteRule.Visible = false;
        dgViewProperties.Visible = false;
      }
    }

    /// <summary>
    /// Swaps editors when the cardinality changes, then lets the base react last. ShowFrame reloads
    /// the panel from the association each time it is shown.
    /// </summary>
    protected override void CardinalityChanged(LinqCardinality oldCardinality, LinqCardinality newCardinality){
      if (newCardinality == LinqCardinality.ManyToMany){
        ClearReleationPropertiesGrid();
        InitReleationPropertiesGridState(false);
        this.manyToManyFrame.ShowFrame();
        dgViewProperties.Visible = false;
        cdDeleteRule.Visible = false;
        lbDeleteRule.Visible = false;
      }
      else{
        // Leaving ManyToMany finds the base grid emptied by ClearReleationPropertiesGrid, so the
        // controls are reloaded from the association before the grid is shown again.
        if(oldCardinality == LinqCardinality.ManyToMany)
          InitControlsValues();
        this.manyToManyFrame.HideFrame();
        dgViewProperties.Visible = true;
        cdDeleteRule.Visible = true;
        lbDeleteRule.Visible = true;
      }
      base.CardinalityChanged(oldCardinality, newCardinality);
    }

    protected override void ParentClassChanged()
    {
      base.ParentClassChanged();
      // Runs after the base has taken in the new parent class, so the panel's property list
      // reflects that class. It also drops any rows built for the old class.
      this.manyToManyFrame.FillParentProperties();
    }

    protected override void ChildClassChanged()
    {
      base.ChildClassChanged();
      // Same as for the parent: the child list is refilled after the base update, and stale rows
      // are removed.
      this.manyToManyFrame.FillChildProperties();
    }

    protected override void AssociationFrameResize()
    {
      base.AssociationFrameResize();
      // Keeps the panel aligned with the base layout. The join-table box takes the cardinality
      // combo's width, and the two grids take the group boxes' widths and the child box's X
      // position.
      this.manyToManyFrame.SetLinqTableTextboxWidth(cbCardinality.Width);
      this.manyToManyFrame.SetViewParentWidth(gbParent.Width);
      this.manyToManyFrame.SetViewChildWidth(gbChild.Width);
      this.manyToManyFrame.SetViewChildXLocation(gbChild.Location.X);
    }
    
    /// <summary>
    /// Resets the many-to-many data (both link-column lists and the join table) before the base
    /// clears its own mapping.
    /// </summary>
    protected override void ClearAssociationMapping()
    {
      ((LinqConnectAssociation) ModifiedAssociation).Parent.LinkColumns = new System.Collections.Generic.List<string>();
      ((LinqConnectAssociation) ModifiedAssociation).Child.LinkColumns = new System.Collections.Generic.List<string>();
      ((LinqConnectAssociation) ModifiedAssociation).JoinTable = "";
      base.ClearAssociationMapping();
    }
    
    protected override void AcceptReleationPropertiesChanges(){
      // ManyToMany takes its mapping only from the panel. Any other cardinality discards leftover
      // link columns and join table so they do not persist beside a one-to-many mapping.
      if (ModifiedAssociation.Cardinality == LinqCardinality.ManyToMany)
        this.manyToManyFrame.AcceptChanges();
      else
        {
          ((LinqConnectAssociation) ModifiedAssociation).Parent.LinkColumns = new System.Collections.Generic.List<string>();
          ((LinqConnectAssociation) ModifiedAssociation).Child.LinkColumns = new System.Collections.Generic.List<string>();
          ((LinqConnectAssociation) ModifiedAssociation).JoinTable = "";
          base.AcceptReleationPropertiesChanges();
        }
    }
  }
}
