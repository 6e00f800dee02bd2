/*
 * Lists the model's attribute assemblies and, for the selected one, the attribute types it offers,
 * with check marks showing which types the model keeps. Init fills the list view from the model
 * settings, tagging each item with its stored AttributeAssembly. Selecting an item rebuilds the
 * checked list by comparing that stored assembly with a freshly loaded copy holding every type,
 * cached in fullAssemblies. Checking, unchecking, adding, removing and refreshing all edit the
 * model's objects at once, which is why AcceptChanges is empty. Refresh reloads the full copy and
 * merges its types, properties and constructors into the stored one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper.EditorDialogs.ModelSettings
{
  public partial class ModelAttributesPage : UserControlWithHelp, IModelSettingsPage
  {
    /// <summary>
    /// Maps each stored assembly to a separately loaded copy with all of its types; filled lazily
    /// by GetFullAssembly and overwritten by RefreshClick.
    /// </summary>
    private Dictionary<AttributeAssembly, AttributeAssembly> fullAssemblies;
    private ListViewColumnSorter lvwColumnSorter;

    public ModelAttributesPage()
    {
      InitializeComponent();
      HelpKeyword = HelpKeywords.ModelSettingsAttributesPage;
      fullAssemblies = new Dictionary<AttributeAssembly, AttributeAssembly>();
      lvwColumnSorter = new ListViewColumnSorter();
      // Column 0 is the assembly name, so the list starts sorted by name.
      lvwColumnSorter.SortColumn = 0;
      lvwColumnSorter.Order = SortOrder.Ascending;
      lvAssemblies.ListViewItemSorter = lvwColumnSorter;
    }

    public void Init(ContextModel model)
    {
      // Set first, because the add, remove and check handlers all go through Model.
      Model = model;
      
      // Clearing first keeps a second Init call from doubling the items.
      lvAssemblies.Items.Clear();

      foreach (AttributeAssembly assembly in model.Settings.AttributeAssemblies)
      {
        ListViewItem item = new ListViewItem(new string[] { assembly.Name, assembly.Path});
        item.Tag = assembly;
        lvAssemblies.Items.Add(item);
      }

      if (lvAssemblies.Items.Count > 0)
      {
        // Selecting the first item gives the attribute list and the Remove and Refresh buttons a
        // current assembly to work on.
        lvAssemblies.Items[0].Selected = true;
      }

      UpdateButtons();
    }

    public void AcceptChanges()
    {
    }

    public ContextModel Model
    {
      get; 
      private set;
    }

    private void lvAssemblies_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Full-copy types come first, checked when the stored assembly has the same FullName; stored
      // types the full copy lacks are then added checked. Example: stored {A, X}, full {A, B}
      // gives A checked, B unchecked, X checked.
      if (lvAssemblies.SelectedItems.Count > 0)
      {
        clbAttributes.Items.Clear();

        ListViewItem item = lvAssemblies.SelectedItems[0];
        AttributeAssembly smallAssembly = (AttributeAssembly)item.Tag;

        AttributeAssembly fullAssembly;

        try
        {
          fullAssembly = GetFullAssembly(smallAssembly);
        }
        catch
        {
          // A failed load, from file or GAC, is swallowed; the list then shows only the stored
          // types, all checked.
          fullAssembly = null;
        }

        if (fullAssembly != null)
        {
          foreach (AttributeType type in fullAssembly.Types)
          {
            bool isChecked = smallAssembly.FindType(type.FullName) != null;
            clbAttributes.Items.Add(type, isChecked);
          }
        }

        foreach (AttributeType type in smallAssembly.Types)
        {
          // When the full copy is null, every stored type passes this test.
          if (fullAssembly == null || fullAssembly.FindType(type.FullName) == null)
          {
            clbAttributes.Items.Add(type, true);
          }
        }
      }

      UpdateButtons();
    }

    /// <summary>
    /// Returns the cached full copy, or builds it from the stored name and path with the same
    /// FromGAC flag and loads all its types. The cache entry is written only after LoadAllTypes
    /// returns, so a load that throws is retried on the next selection.
    /// </summary>
    private AttributeAssembly GetFullAssembly(AttributeAssembly assembly)
    {
      AttributeAssembly fullAssembly;

      if (!fullAssemblies.TryGetValue(assembly, out fullAssembly))
      {
        fullAssembly = new AttributeAssembly(new AssemblyName(assembly.Name), assembly.Path);
        fullAssembly.FromGAC = assembly.FromGAC;
        fullAssembly.LoadAllTypes();
        fullAssemblies[assembly] = fullAssembly;
      }

      return fullAssembly;
    }

    private void UpdateButtons()
    {
      bRemove.Enabled = lvAssemblies.SelectedItems.Count > 0;
      btRefresh.Enabled = lvAssemblies.SelectedItems.Count > 0;
      bSelectAll.Enabled = clbAttributes.Items.Count > 0;
      bClearAll.Enabled = clbAttributes.Items.Count > 0;
    }

    private void AddAssembly(AttributeAssembly assembly)
    {
      try
      {
        // Loading every type up front means a newly added assembly starts with all of its types
        // checked.
        assembly.LoadAllTypes();
      }
      catch (Exception e)
      {
        ServiceManager.Messages.ShowError(this, e);
        // On a load error nothing is added to the model or the list.
        return;
      }

      Model.Settings.AttributeAssemblies.Add(assembly);
      ListViewItem item = new ListViewItem(new string[] { assembly.Name, assembly.Path });
      item.Tag = assembly;
      lvAssemblies.Items.Add(item);
      // Selecting the new item moves the selection to it, so the attribute list follows the latest
      // addition.
      item.Selected = true;
    }

    private void bAdd_Click(object sender, EventArgs e)
    {
      SelectAssemblyForm form = new SelectAssemblyForm();

      if (form.ShowDialog() == DialogResult.OK)
      {
        // Each assembly is added on its own, so one that fails to load does not stop the rest.
        foreach (AssemblyName name in form.SelectedNames)
        {
          AddAssembly(new AttributeAssembly(name) {FromGAC = true});
        }

        foreach (string path in form.SelectedFiles)
        {
          AddAssembly(new AttributeAssembly(path));
        }
      }

      UpdateButtons();
    }

    private void bRemove_Click(object sender, EventArgs e)
    {
      RemoveClick();
    }

    /// <summary>
    /// Confirms only when the model still references the assembly, and returns without changes if
    /// the user declines. The model is updated before the list item goes away.
    /// </summary>
    private void RemoveClick()
    {
      if (lvAssemblies.SelectedItems.Count > 0)
      {
        ListViewItem item = lvAssemblies.SelectedItems[0];
        AttributeAssembly assembly = (AttributeAssembly)item.Tag;
        
        if (Model.IsReferencedAttributeAssembly(assembly))
        {
           if (!ServiceManager.Messages.AskQuestion(
              ServiceManager.Windows.DialogOwner, 
              string.Format("Assembly '{0}' contains the attribute types, that are used for specifying the model object attributes. If this assembly is deleted, all attributes, whose types are specified in the assembly, will be removed for all model objects, having them specified.\r\nAre you sure you want to delete the assembly?", assembly.Name), 
              Config.ApplicationFullName)) 
            return;
        }

        Model.RemoveAttributeAssembly(assembly);

        // The index is kept so the selection can stay in place: with 3 items, removing index 2
        // leaves 2 items and selects index 1; removing index 0 selects the new index 0.
        int i = item.Index;
        lvAssemblies.Items.Remove(item);

        if (lvAssemblies.Items.Count > 0)
        {
          if (i < lvAssemblies.Items.Count)
          {
            lvAssemblies.Items[i].Selected = true;
          }
          else
          {
            lvAssemblies.Items[i - 1].Selected = true;
          }
        }
        else
        {
          // The selection handler does nothing to the attribute list when no item is selected, so
          // it is emptied here.
          clbAttributes.Items.Clear();
        }
      }
      UpdateButtons();
    }

    private void btRefresh_Click(object sender, System.EventArgs e)
    {
      RefreshClick();
    }

    /// <summary>
    /// Reloads the selected assembly, replaces its cached full copy and merges the stored assembly
    /// toward it. If loading throws, the error is shown and the cache and model stay as they were.
    /// </summary>
    private void RefreshClick()
    {
      if (lvAssemblies.SelectedItems.Count > 0)
      {
        AttributeAssembly assembly = (AttributeAssembly) lvAssemblies.SelectedItems[0].Tag;

        try
        {
          AttributeAssembly newAssembly  = new AttributeAssembly(new AssemblyName(assembly.Name), assembly.Path);
          newAssembly.FromGAC = assembly.FromGAC;
          newAssembly.LoadAllTypes();

          fullAssemblies[assembly] = newAssembly;
          MergeAssemblies(assembly, newAssembly);
        }
        catch (Exception exception)
        {
          ServiceManager.Messages.ShowError(this, exception);
          return;
        }

        // Rebuilds the checked list from the merged data.
        lvAssemblies_SelectedIndexChanged(lvAssemblies, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Stored types whose FullName exists in the new copy are paired and merged after the loop. A
    /// stored type with no such match is kept only if the new copy has one with the same short
    /// Name, a FullName not already stored, and the same shape; it then takes that type's
    /// namespace. Example: Old.NS.MyAttr beside New.NS.MyAttr with matching property and parameter
    /// names becomes New.NS.MyAttr. Any other stored type is dropped from both the assembly and the
    /// model.
    /// </summary>
    private void MergeAssemblies(AttributeAssembly sourceAssembly, AttributeAssembly destAssembly)
    {
      Dictionary<AttributeType, AttributeType> dict = new Dictionary<AttributeType, AttributeType>();

      // ToList takes a snapshot, because the loop removes from Types.
      foreach (AttributeType sourceType in sourceAssembly.Types.ToList())
      {
        AttributeType destType = destAssembly.FindType(sourceType.FullName);
        if (destType == null)
        {
          AttributeType tmp = destAssembly.Types.FirstOrDefault(t => t.Name == sourceType.Name);
          if (tmp != null &&
              !sourceAssembly.Types.Any(t => t.FullName == tmp.FullName) &&
              IsEquivalentAttributeType(tmp, sourceType))
          {
            sourceType.Namespace = tmp.Namespace;
          }
          else
          {
            sourceAssembly.Types.Remove(sourceType);
            Model.RemoveAttributeType(sourceType);
          }
        }
        else
        {
          dict.Add(sourceType, destType);
        }

      }

      foreach (KeyValuePair<AttributeType, AttributeType> pair in dict)
      {MergeAttributeType(pair.Key, pair.Value);}
    }

    /// <summary>
    /// Properties are matched by Name: unmatched ones are dropped, matched ones take the new
    /// PropertyType, and new ones are placed at their index in destType. Example: source [A, C],
    /// dest [A, B, C]; B is missing at i = 1 and 1 &lt; 2, so it is inserted, giving [A, B, C]. The
    /// inserted objects are the destType instances themselves.
    /// </summary>
    private void MergeAttributeType(AttributeType sourceType, AttributeType destType)
    {
      sourceType.AllowMultiple = destType.AllowMultiple;
      sourceType.ValidOn = destType.ValidOn;

      // properties
      foreach (ObjectProperty sourceProperty in sourceType.Properties.ToList())
      {
        ObjectProperty destProperty = destType.Properties.FirstOrDefault(p => p.Name == sourceProperty.Name);
        if (destProperty == null)
        {
          sourceType.Properties.Remove(sourceProperty);
        }
        else
        {
          sourceProperty.PropertyType = destProperty.PropertyType;
        }
      }

      // add destProperties that have no matching sourceProperties
      for (int i = 0; i < destType.Properties.Count; i++)
      {
        if (!sourceType.Properties.Any(p => p.Name == destType.Properties[i].Name))
        {
          if (i >= sourceType.Properties.Count)
            sourceType.Properties.Add(destType.Properties[i]);
          else
            sourceType.Properties.Insert(i, destType.Properties[i]);
        }
      }

      // Equal constructor counts are merged pair by pair by position; otherwise constructors are
      // matched by parameter types alone.
      if (sourceType.Constructors.Count == destType.Constructors.Count)
      {
        for (int i = 0; i < sourceType.Constructors.Count; i++)
        {
          MergeAttributeConstructor(sourceType.Constructors[i], destType.Constructors[i]);
        }
      }
      else
      {
        // constructors
        foreach (AttributeConstructor sourceConstructor in sourceType.Constructors.ToList())
        {
          AttributeConstructor destConstructor = destType.Constructors.FirstOrDefault(c => IsEquivalentAttributeConstructor(c, sourceConstructor, false));
          if (destConstructor == null)
          {
            sourceType.Constructors.Remove(sourceConstructor);
            // A constructor with no same-typed match in the new copy is removed from the model as
            // well.
            Model.RemoveAttributeConstructor(sourceConstructor);
          }
          else
          {
            // Equivalence guarantees equal parameter counts, so copying the names by position
            // stays in range.
            for (int j = 0; j < sourceConstructor.ConstructorParameters.Count; j++)
            {
              sourceConstructor.ConstructorParameters[j].Name = destConstructor.ConstructorParameters[j].Name;
            }
          }
        }

        // add destConstructors if there is no sourceConstructor with the same parameters
        for (int i = 0; i < destType.Constructors.Count; i++)
        {
          // Names count here too, so a constructor whose parameter names were just copied above
          // matches and is not added twice.
          if (!sourceType.Constructors.Any(c => IsEquivalentAttributeConstructor(c, destType.Constructors[i], true)))
          {
            AttributeConstructor constructor = destType.Constructors[i];
            // The moved constructor is repointed to the stored type before it joins that type's
            // list.
            constructor.AttributeType = sourceType;
            if (i >= sourceType.Constructors.Count)
              sourceType.Constructors.Add(constructor);
            else
              sourceType.Constructors.Insert(i, constructor);
          }            
        }
      }
    }

    /// <summary>
    /// Two types count as the same shape when property names match in order and constructor
    /// parameter names match position by position; property and parameter types are not compared.
    /// </summary>
    private bool IsEquivalentAttributeType(AttributeType sourceType, AttributeType destType)
    {
      if (sourceType.Constructors.Count != destType.Constructors.Count)
        return false;

      if (sourceType.Properties.Count != destType.Properties.Count)
        return false;

      for (int i = 0; i < sourceType.Properties.Count; i++)
      {
        if (sourceType.Properties[i].Name != destType.Properties[i].Name)
          return false;
      }

      for (int i = 0; i < sourceType.Constructors.Count; i++)
      {
        if (sourceType.Constructors[i].ConstructorParameters.Count !=  destType.Constructors[i].ConstructorParameters.Count)
          return false;

        for (int j = 0; j < sourceType.Constructors[i].ConstructorParameters.Count; j++)
        {
          if (sourceType.Constructors[i].ConstructorParameters[j].Name != destType.Constructors[i].ConstructorParameters[j].Name)
            return false;
        }
      }
      
      return true;
    }

    /// <summary>
    /// Compares parameters by position using the assembly-qualified name of each type; names are
    /// also compared only when checkNames is true.
    /// </summary>
    private bool IsEquivalentAttributeConstructor(AttributeConstructor sourceConstructor, AttributeConstructor destConstructor, bool checkNames)
    {
      if (sourceConstructor.ConstructorParameters.Count != destConstructor.ConstructorParameters.Count)
        return false;

      for (int i = 0; i < sourceConstructor.ConstructorParameters.Count; i++)
      {
        if (sourceConstructor.ConstructorParameters[i].PropertyType.AssemblyQualifiedName != destConstructor.ConstructorParameters[i].PropertyType.AssemblyQualifiedName ||
            checkNames && sourceConstructor.ConstructorParameters[i].Name != destConstructor.ConstructorParameters[i].Name)
          return false;
      }
      
      return true;
    }

    /// <summary>
    /// Same name-based merge as for type properties: parameters missing from destConstructor are
    /// dropped, matched ones take its type, and new ones go in at their index in destConstructor.
    /// </summary>
    private void MergeAttributeConstructor(AttributeConstructor sourceConstructor, AttributeConstructor destConstructor)
    {
      foreach (ObjectProperty sourceProperty in sourceConstructor.ConstructorParameters.ToList())
      {
        ObjectProperty destProperty = destConstructor.ConstructorParameters.FirstOrDefault(p => p.Name == sourceProperty.Name);
        if (destProperty == null)
        {
          sourceConstructor.ConstructorParameters.Remove(sourceProperty);
        }
        else
        {
          sourceProperty.PropertyType = destProperty.PropertyType;
        }
      }

      // add destProperties that have no matching sourceProperties
      for (int i = 0; i < destConstructor.ConstructorParameters.Count; i++)
      {
        if (!sourceConstructor.ConstructorParameters.Any(p => p.Name == destConstructor.ConstructorParameters[i].Name))
        {
          if (i >= sourceConstructor.ConstructorParameters.Count)
            sourceConstructor.ConstructorParameters.Add(destConstructor.ConstructorParameters[i]);
          else
            sourceConstructor.ConstructorParameters.Insert(i, destConstructor.ConstructorParameters[i]);
        }
      }
    }

    private void lvAssemblies_KeyDown(object sender, KeyEventArgs e)
    {
      // Delete runs the same path as the Remove button, including the confirmation.
      if (e.KeyCode == Keys.Delete)
      {
        RemoveClick();
      }
    }

    /// <summary>
    /// ItemCheck is raised before the check state changes, so NewValue is the state being moved to.
    /// Checking adds the list's type object to the stored assembly; the FullName test keeps it from
    /// being added twice. Unchecking removes the stored type from the model and the assembly.
    /// </summary>
    private void clbAttributes_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      if (lvAssemblies.SelectedItems.Count > 0)
      {
        ListViewItem item = lvAssemblies.SelectedItems[0];
        AttributeAssembly assembly = (AttributeAssembly)item.Tag;
        AttributeType type = (AttributeType) clbAttributes.Items[e.Index];

        if (e.NewValue == CheckState.Checked)
        {
          if (assembly.FindType(type.FullName) == null)
          {
            assembly.Types.Add(type);
          }

        }
        else
        {
          AttributeType assemblyType = assembly.FindType(type.FullName);
          
          if (assemblyType != null)
          {
            if (Model.IsReferencedAttributeType(assemblyType))
            {
                if (!ServiceManager.Messages.AskQuestion(
                  ServiceManager.Windows.DialogOwner,
                  string.Format("Attribute type '{0}' is used in some model objects. If it is deleted, the corresponding attribute will be removed from the objects, having it specified.\r\nAre you sure you want to delete the attribute type?", assemblyType.Name),
                  Config.ApplicationFullName))
                {
                  // Putting CurrentValue back into NewValue cancels the change, so the box stays
                  // checked.
                  e.NewValue = e.CurrentValue;
                  return;
                }
            }

            Model.RemoveAttributeType(assemblyType);
            assembly.Types.Remove(assemblyType);
          }
        }
      }
    }

    /// <summary>
    /// Each SetItemChecked raises ItemCheck, so the model is updated through that handler.
    /// </summary>
    private void bSelectAll_Click(object sender, EventArgs e)
    {
      for (int i = 0; i < clbAttributes.Items.Count; i++)
      {
        clbAttributes.SetItemChecked(i, true);
      }    
    }

    private void bClearAll_Click(object sender, EventArgs e)
    {
      for (int i = 0; i < clbAttributes.Items.Count; i++)
      {
        // Through ItemCheck, each referenced type asks its own confirmation question.
        clbAttributes.SetItemChecked(i, false);
      }    
    }

    /// <summary>
    /// Example: at start, clicking Location (column 1) sorts ascending by location; clicking it
    /// again sorts descending.
    /// </summary>
    private void lvAssemblies_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      // Determine if clicked column is already the column that is being sorted.
      if (e.Column == lvwColumnSorter.SortColumn)
      {
        // Reverse the current sort direction for this column.
        if (lvwColumnSorter.Order == SortOrder.Ascending)
        {
          lvwColumnSorter.Order = SortOrder.Descending;
        }
        else
        {
          lvwColumnSorter.Order = SortOrder.Ascending;
        }
      }
      else
      {
        // Set the column number that is to be sorted; default to ascending.
        lvwColumnSorter.SortColumn = e.Column;
        lvwColumnSorter.Order = SortOrder.Ascending;
      }

      // Perform the sort with these new sort options.
      lvAssemblies.Sort();
    }
  }
}
