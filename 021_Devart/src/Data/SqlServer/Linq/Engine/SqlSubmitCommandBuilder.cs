/*
 * Builds the WHERE clause used to re-read auto-synced values after a submit. For a pending insert
 * with exactly one auto-sync key member, the row is located by that column equal to
 * SCOPE_IDENTITY(). In every other case the base update WHERE clause over the key parameters is
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Devart.Data.Linq.Engine;
using Devart.Data.Linq.Mapping;

namespace Devart.Data.SqlServer.Linq.Engine
{
	class SqlSubmitCommandBuilder : SubmitCommandBuilder
	{
		public SqlSubmitCommandBuilder(IProvider provider, DataSourceInfo info, IKeyGeneratorManager keyGeneratorManager)
			: base(provider, info, keyGeneratorManager)	{ }

        public override void BuildAutoSyncWhereStatement(StringBuilder sqlText, ObjectState updateState, 
                                            IEnumerable<SubmitCommandParameter> keyParameters, IDictionary<int, SubmitCommandParameter> keyNullableParameters)
        {
			if (updateState == ObjectState.PendingInsert)
			{
                var parameters = from param in keyParameters
                                 where param.MetaDataMember.AutoSync == AutoSync.OnInsert
                                       || param.MetaDataMember.AutoSync == AutoSync.Always
                                 select param.MetaDataMember;

                // Exactly one OnInsert or Always key is required. With none, or with two as in a
                // composite key of two generated columns, SCOPE_IDENTITY() cannot single out the
                // row, so the base clause is used.
                int autosyncCount = parameters.Count();
                if (autosyncCount != 1)
                {
                    base.BuildUpdateWhereStatement(sqlText, keyParameters, keyNullableParameters);
                    return;
                }
                
                var autosyncMember = parameters.Single();
                
                sqlText.Append(" WHERE ");
                // The mapped column name is appended as it stands, with no quoting added here.
                sqlText.Append(autosyncMember.MappedName);
                sqlText.Append(" = SCOPE_IDENTITY()");
			}
			else
				base.BuildUpdateWhereStatement(sqlText, keyParameters, keyNullableParameters);
		}
	}
}
