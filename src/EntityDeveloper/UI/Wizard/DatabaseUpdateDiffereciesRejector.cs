namespace EntityDeveloper.UpdatingServices
{
  // Runs on the model-to-database difference of the Update To Database and Generate Script
  // wizards: the database schemas the model does not know are not dropped, and neither are the
  // routines the model does not describe.
  public class DatabaseUpdateDiffereciesRejector : DifferenciesVisitor
  {
    protected internal override void VisitDatasourceDifference(DbDatabaseDifference databaseDiff)
    {
      databaseDiff.Schemas.DroppedObjects.Clear();
      foreach (DbSchemaDifference schemaDiff in databaseDiff.Schemas.ChangedObjects)
        VisitSchemaDifference(schemaDiff);
    }

    protected internal override void VisitSchemaDifference(DbSchemaDifference schemaDiff)
    {
      schemaDiff.ProceduresAndFunctions.DroppedObjects.Clear();
      schemaDiff.Packages.DroppedObjects.Clear();
    }
  }
}
