// Own code: the bases of the monitor components (SalesforceMonitor; SQLiteDbMonitor spells it DbMonitorBase), written
// from their overrides; DbMonitorHelper has the same shape as the copy in src/Devart.Data.SqlShim/Common/Utils.cs,
// which the Salesforce assembly does not reference.
using System;
using System.Data;
using System.Globalization;

namespace Devart.Common
{
	public abstract class DbMonitorHelper : DbMonitor
	{
		public new virtual bool IsActive
		{
			get { return base.IsActive; }
			set { base.IsActive = value; }
		}

		protected void SetMonitorActive(bool value)
		{
			base.IsActive = value;
		}

		protected abstract string ProductName { get; }

		protected abstract bool DbMonitorAppAvailable { get; }

		protected virtual void GetParameterInfo(IDbDataParameter parameter, out string name, out string dbType, out string direction, out string value)
		{
			name = parameter.ParameterName;
			dbType = parameter.DbType.ToString();
			direction = parameter.Direction.ToString();
			value = parameter.Value == null ? "null" : Convert.ToString(parameter.Value, CultureInfo.InvariantCulture);
		}
	}
}

namespace Devart.Common
{
	// The monitor base as the internal SQLite classes spell it (SQLiteDbMonitor): the same component, its parts
	// named IsSupported and GetProductName, and a parameter described by name, type, size and direction.
	internal abstract class DbMonitorBase : DbMonitor
	{
		public new virtual bool IsActive
		{
			get { return base.IsActive; }
			set { base.IsActive = value; }
		}

		protected void SetMonitorActive(bool value)
		{
			base.IsActive = value;
		}

		protected abstract bool IsSupported();

		protected abstract string GetProductName();

		protected virtual void GetParameterInfo(IDbDataParameter parameter, out string name, out string dataType, out string size, out string direction)
		{
			name = parameter.ParameterName;
			dataType = parameter.DbType.ToString();
			size = parameter.Size.ToString(CultureInfo.InvariantCulture);
			direction = parameter.Direction.ToString();
		}
	}
}
