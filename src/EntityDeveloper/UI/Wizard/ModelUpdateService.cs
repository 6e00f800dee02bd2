using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices
{
  // Applies update actions (made from a database difference by DifferenceToActionConverter) to
  // the model through its ModelBuilder, one step per action.
  public class ModelUpdateService : UpdateService
  {
    private readonly ModelBuilder builder;
    private readonly List<UpdateAction> actions;

    public ModelUpdateService(ModelBuilder builder, List<UpdateAction> actions)
    {
      if (builder == null)
        throw new ArgumentNullException("builder");
      if (actions == null)
        throw new ArgumentNullException("actions");
      this.builder = builder;
      // The list is held, not copied; Actions is a read-only view of this same list.
      this.actions = actions;
    }

    public IList<UpdateAction> Actions
    {
      get { return actions.AsReadOnly(); }
    }

    public override void Execute()
    {
      // The actions run as one update of the builder (a new journal), whose end lets the ORM's
      // builder finish the model (e.g. detect many-to-many link tables).
      builder.BeginUpdate();
      try
      {
        OnInitProgress(actions.Count, "Updating model...");
        for (int i = 0; i < actions.Count; i++)
        {
          // A failing action does not stop the run. Its exception goes to that step's progress
          // report, whose cancel flag decides whether to go on; i is zero-based.
          Exception error = null;
          try
          {
            Apply(actions[i]);
          }
          catch (Exception ex)
          {
            error = ex;
          }

          bool cancel;
          OnStepProgress(i, error, out cancel);
          // Actions already applied stay applied, and the finally block still ends the update.
          if (cancel)
            return;
        }
      }
      finally
      {
        // In finally, so the update is ended even when progress reporting throws or the run is
        // cancelled.
        builder.EndUpdate();
      }
    }

    private void Apply(UpdateAction action)
    {
      object source = action.Source;
      // An action type or source type not listed here is passed over, and that step reports no
      // error.
      switch (action.ActionType)
      {
        case UpdateActionType.Create:
          // Create and Drop hand the database object itself to the builder, while Alter hands over
          // both the Source and the Target of a difference.
          if (source is DbTableBase) builder.AddTable((DbTableBase)source);
          else if (source is DbColumn) builder.AddColumn((DbColumn)source);
          else if (source is DbPrimaryKey) builder.AddPrimaryKey((DbPrimaryKey)source);
          else if (source is DbUniqueKey) builder.AddUniqueKey((DbUniqueKey)source);
          else if (source is DbForeignKey) builder.AddForeignKey((DbForeignKey)source);
          else if (source is DbProcedureBase) builder.AddProcedure((DbProcedureBase)source, false);
          else if (source is DbProcedureParameter) builder.AddProcedureParameter((DbProcedureParameter)source);
          else if (source is DbTrigger) builder.AddTrigger((DbTrigger)source);
          break;
        case UpdateActionType.Drop:
          if (source is DbTableBase) builder.DropTable((DbTableBase)source);
          else if (source is DbColumn) builder.DropColumn((DbColumn)source);
          else if (source is DbPrimaryKey) builder.DropPrimaryKey((DbPrimaryKey)source);
          else if (source is DbUniqueKey) builder.DropUniqueKey((DbUniqueKey)source);
          else if (source is DbForeignKey) builder.DropForeignKey((DbForeignKey)source);
          else if (source is DbProcedureBase) builder.DropProcedure((DbProcedureBase)source);
          else if (source is DbProcedureParameter) builder.DropProcedureParameter((DbProcedureParameter)source);
          else if (source is DbTrigger) builder.DropTrigger((DbTrigger)source);
          break;
        case UpdateActionType.Alter:
          if (source is DbTableBaseDifference)
            builder.UpdateTable(((DbTableBaseDifference)source).Source, ((DbTableBaseDifference)source).Target);
          else if (source is DbColumnDifference)
            builder.UpdateColumn(((DbColumnDifference)source).Source, ((DbColumnDifference)source).Target);
          else if (source is DbForeignKeyDifference)
            builder.UpdateForeignKey(((DbForeignKeyDifference)source).Source, ((DbForeignKeyDifference)source).Target);
          else if (source is DbProcedureBaseDifference)
            builder.UpdateProcedure(((DbProcedureBaseDifference)source).Source, ((DbProcedureBaseDifference)source).Target, false);
          else if (source is DbProcedureParameterDifference)
            builder.UpdateProcedureParameter(((DbProcedureParameterDifference)source).Source, ((DbProcedureParameterDifference)source).Target);
          break;
      }
    }
  }
}
