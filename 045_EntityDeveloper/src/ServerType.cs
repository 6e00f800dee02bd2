/*
 * Database and cloud sources the tool knows; PostgreSql and MySql alias PostgreSQL and MySQL and
 * share their values.
 */
namespace EntityDeveloper
{
	public enum ServerType
	{
		Oracle,
		PostgreSQL,
		MySQL,
		SQLite,
		SQLServer,
		SQLServerCE,
		Firebird,
		DB2,
		Salesforce,
		Zoho,
		Sugar,
		Dynamics,
		MailChimp,
		Magento,
		ExactTarget,
		FreshBooks,
		QuickBooks,
		Bigcommerce,
		BigQuery,
		ZohoBooks,
		ZohoDesk,
		PostgreSql = PostgreSQL,
		MySql = MySQL,
	}
}
