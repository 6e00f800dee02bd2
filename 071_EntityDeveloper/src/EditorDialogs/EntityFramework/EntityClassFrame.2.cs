/*
 * Entity-class editor frame that adds an entity set box and a storage entity picker to the base
 * class frame. InitControlsValues fills both from the edited EntityClass and then hooks the
 * picker's change handler. That handler creates, retargets or clears the class's table mappings
 * and refreshes the property grid. The ModifiedClass setter remembers a storage entity for a new
 * class, and AcceptChanges removes that entity from the storage model if no mapping still points
 * at it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using EntityDeveloper.Patterns;
using DevExpress.XtraTreeList.Nodes.Operations;
using System.Windows.Forms;
using EntityDeveloper.Storage;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.Mapping;
using EntityDeveloper.EntityFramework.Mapping;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraEditors.Repository;
using Devart.Common;
using Devart.Shell;
using EntityDeveloper.Eef;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
   internal partial class EntityClassFrame : ClassFrame
   {
      public EntityClassFrame()
      {
         InitializeComponent();
         HelpKeyword = HelpKeywords.dlgEntityProperties;
      }

      protected override void InitControlsValues()
      {
         base.InitControlsValues();

         // A root class owns its entity set. A derived class shows its base class's set in a
         // disabled box.
         if (ModifiedClass.BaseClass == null)
            tbEntitySet.Text = ModifiedClass.EntitySet;
         else
         {
            tbEntitySet.Enabled = false;
            tbEntitySet.Text = ((EntityClass)ModifiedClass.BaseClass).EntitySet;
         }
         // The picker can show only one table, so a mapping across several tables or a query view
         // leaves it disabled, with explanatory text instead of a list.
         if (ModifiedClass.ClassMapping.TableMappings.Count > 1)
         {
            cbStorage.Enabled = false;
            cbStorage.Text = "< complex mapping to several tables is used >";
         }
         else if (!string.IsNullOrEmpty(ModifiedClass.ClassMapping.QueryView))
         {
            cbStorage.Enabled = false;
            cbStorage.Text = "< Query View is used for entity mapping >";
         }
         else
         {
            cbStorage.Enabled = true;
            cbStorage.Properties.Items.Add("(None)");
            // The list holds the "(None)" string followed by the storage entities sorted by name,
            // and the change handler tells these apart by type.
            cbStorage.Properties.Items.AddRange(ModifiedClass.Model.StorageModel.Entities.ToList().OrderBy(o => o.Name).ToList());
            cbStorage.SelectedItem = ModifiedClass.ClassMapping.GetDefaultStorageEntity();
            // When no default storage entity exists, "(None)" is selected.
            if (cbStorage.SelectedItem == null)
               cbStorage.SelectedItem = "(None)";
         }

         // The handler is subscribed only after the initial selection is set, so filling the
         // control does not rewrite the mappings. It is hooked even when the picker is disabled.
         cbStorage.EditValueChanged += new EventHandler(cbStorage_EditValueChanged);
         RefreshStorageCombobox();
      }

      protected override PropertyMappingsViewGrid CreatePropertyGrid()
      {
         return new EntityPropertyGrid();
      }

      private void cbStorage_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
      {
         DevExpress.XtraEditors.ComboBoxEdit senderEdit = (DevExpress.XtraEditors.ComboBoxEdit)sender;
         var fld = typeof(DevExpress.XtraEditors.Repository.RepositoryItem).GetField("_propertyStore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
         var prp = typeof(DevExpress.XtraEditors.Repository.RepositoryItem).GetProperty("PropertyStore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
         // Reads the repository item's non-public property store by reflection. It stores a popup
         // size of the editor's width by 150 pixels only when no size is stored yet, so an
         // existing size is not overwritten.
         var propertyStore = (System.Collections.Specialized.HybridDictionary)prp.GetValue(senderEdit.Properties, null);
         if (propertyStore["ComboPopupSize"] == null)
            propertyStore["ComboPopupSize"] = new System.Drawing.Size(senderEdit.Size.Width, 150);
      }

      private void cbStorage_EditValueChanged(object sender, EventArgs e)
      {
         // When a storage entity is selected, the default table mapping is reused if one exists,
         // otherwise a new one is created and added. Column mappings are recomputed only when a
         // mapping is created or its table actually changes.
         if (cbStorage.SelectedItem is StorageEntity)
         {
            EntityTableMapping tm = ModifiedClass.ClassMapping.GetDefaultTableMapping();
            if (tm == null)
            {
               tm = new EntityTableMapping(ModifiedClass, (StorageEntity)cbStorage.SelectedItem);
               tm.FindColumnMappings();
               ModifiedClass.ClassMapping.TableMappings.Add(tm);
               propertyMappingsViewGrid.RefreshDataSource();
            }
            else if (tm.Table != (StorageEntity)cbStorage.SelectedItem)
            {
               tm.Table = (StorageEntity)cbStorage.SelectedItem;
               tm.FindColumnMappings();
               propertyMappingsViewGrid.RefreshDataSource();
            }
         }
         else
         {
            // Any other selection, which is "(None)", drops every table mapping of the class.
            ModifiedClass.ClassMapping.TableMappings.Clear();
            propertyMappingsViewGrid.RefreshDataSource();
         }

         RefreshStorageCombobox();

         cbStorage.Focus();
      }

      protected override void NameValueChanged()
      {
         cbStorage.Properties.BeginUpdate();
         cbStorage.Properties.EndUpdate();
         ((EntityPropertyGrid)propertyMappingsViewGrid).RefreshStorageColumnEditor();
      }

      private void RefreshStorageCombobox()
      {
         // Button 0 is the Edit (Plus) button that the designer inserts. It is shown only while a
         // real storage entity is selected.
         cbStorage.Properties.Buttons[0].Visible = cbStorage.SelectedItem is StorageEntity;
      }

      public bool IsNewClass
      {
         get;
         set;
      }

      /// <summary>
      /// Holds the storage entity captured when a new class is opened with mapping sync active.
      /// AcceptChanges uses it to tidy the storage model.
      /// </summary>
      private StorageEntity InitializeStorageEntity = null;

      public new EntityClass ModifiedClass
      {
         get { return (EntityClass)base.ModifiedClass; }
         set
         {
            base.ModifiedClass = value;

            // Reads IsNewClass, so IsNewClass must be set before ModifiedClass for the first
            // mapped table to be remembered.
            if (EntityDeveloper.Services.GetModelMappingSyncService(ModifiedClass.Model).Active && IsNewClass && ModifiedClass.ClassMapping.TableMappings.Count > 0)
            {
               InitializeStorageEntity = (StorageEntity)ModifiedClass.ClassMapping.TableMappings.First().Table;
            }
         }
      }

      public override void AcceptChanges()
      {
         try
         {
            base.AcceptChanges();

            CheckPropertyFromTextBox(ModifiedClass, "EntitySet", tbEntitySet);

            if (IsNewClass)
            {
               if (EntityDeveloper.Services.GetModelMappingSyncService(ModifiedClass.Model).Active && InitializeStorageEntity != null)
               {
                  // If the new class was remapped away from its initial table, no mapping uses
                  // that table any more, so it is removed from the storage model.
                  if (!ModifiedClass.ClassMapping.TableMappings.Any(tm => object.Equals(tm.Table, InitializeStorageEntity)))
                  {
                     ModifiedClass.Model.StorageModel.RemoveEntity(InitializeStorageEntity, false);
                  }
               }
            }
         }
         catch (Exception exc)
         {
            // Resetting DialogResult to None keeps the modal dialog open after the error is shown.
            Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, exc);
            GetBaseDialog.DialogResult = DialogResult.None;
         }
      }

      private void cbStorage_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
      {
         // Clicks on a Delete button do nothing here.
         if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
         {
            return;
         }

         if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Plus)
         {
            StorageEntity entity = cbStorage.SelectedItem as StorageEntity;
            if (entity != null)
            {
               // The table editor call is wrapped in BeginUpdate/EndUpdate on the picker's
               // properties.
               cbStorage.Properties.BeginUpdate();
               ((IStorageDialogProvider)EntityDeveloper.Services.GetDialogProvider(this.Model)).ShowTableEditor(entity, true);
               cbStorage.Properties.EndUpdate();
            }
         }
      }

      private void tbName_TextChanged(object sender, EventArgs e)
      {
         // autofill entity set value
         if (ModifiedClass.BaseClass == null && string.IsNullOrEmpty(ModifiedClass.EntitySetInternal))
         {
            // Only the simple name parsed from the typed class name feeds GetValidEntitySetName.
            // The namespace and extension are ignored, and a name with no simple part clears the
            // entity set.
            if (!string.IsNullOrEmpty(tbName.Text))
            {
               string simpleName, namespaceName, extension;
               EntityDeveloper.BaseClass.ParseClassName(tbName.Text, out simpleName, out namespaceName, out extension);
               tbEntitySet.Text = !string.IsNullOrEmpty(simpleName) ? EntityDeveloper.Class.GetValidEntitySetName(ModifiedClass, simpleName) : string.Empty;
            }
            else
               tbEntitySet.Text = string.Empty;
         }
      }
   }
}
