using System.Text;

namespace EntityDeveloper.UpdatingServices
{
	// Difference between two data sources: source is the new side, target the old one.
	public class DbDatabaseDifference : Difference<DbDataSource>
	{
		private const string SchemasText = "Schemas";

		protected DbDatabaseDifference()
		{
		}

		public virtual DbSchemaDifferenceTree Schemas { get; private set; }

		public override bool Empty
		{
			// Schemas is assumed set here; GetDifference always sets it.
			get { return base.Empty && Schemas.Empty; }
		}

		public static DbDatabaseDifference GetDifference(DbDataSource source, DbDataSource target, ComparisonOptions comparisonOptions)
		{
			DbSchemaDifferenceTree schemasTree = new DbSchemaDifferenceTree(comparisonOptions);
			// Argument order matters: source is the new side, target the old one.
			DbSchemaDifference.GetListDifferencies(source.Schemas, target.Schemas, comparisonOptions, schemasTree);
			return new DbDatabaseDifference() { Source = source, Target = target, Schemas = schemasTree };
		}

		protected override int AddMainChangesText(StringBuilder sb)
		{
			// Nothing is written and 0 is returned when no schema differs.
			if (Schemas == null || Schemas.Empty)
				return 0;
			sb.Append(SchemasText);
			return 2;
		}
	}
}
