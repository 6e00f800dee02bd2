/*
 * Supplies the schema name used when ordering entity classes: it reads the schema of the class's
 * default storage entity and substitutes an empty string when either is missing.
 */
using System;
using System.Xml.Schema;
using EntityDeveloper.Orm;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Extensions;
using EntityDeveloper.Orm.Storage;
using EntityDeveloper.Orm.Extensions;
using System.Data.Common;

namespace EntityDeveloper.EntityFramework
{
	#region EntityModelClassesSorter class

	public class EntityModelClassesSorter : ModelClassesSorter
	{
		#region Constant, Field, Constructor

		public EntityModelClassesSorter(ContextModel model)
			: base(model)
		{

		}		

		#endregion

		#region Methods

		protected override string GetClassSchema(Class cls)
		{
			// The cast throws InvalidCastException for any Class that is not an EntityClass, so
			// this sorter only works on entity models.
			EntityDeveloper.EntityFramework.Storage.StorageEntity storageEntity = ((EntityClass)cls).ClassMapping.GetDefaultStorageEntity();
			if (storageEntity == null || storageEntity.Schema == null)
				return String.Empty;
			
			return storageEntity.Schema;
		}

		#endregion
		
		#region Properties	
		
		#endregion
	}
	#endregion
}
