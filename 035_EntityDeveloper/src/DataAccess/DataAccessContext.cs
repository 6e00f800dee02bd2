/*
 * Adapts the generic schema-model infrastructure to the data-access model. A walker adds child
 * collections for classes, discriminators and model settings. An OID provider reports the concrete
 * data-access element types by name. A search-target provider only forwards its context model to
 * its base. Each subclass overrides hooks of its base type, and the base classes decide when those
 * hooks are called.
 */
using EntityDeveloper.Common;
using EntityDeveloper.Common.Diagnostics;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Guid = System.Guid;

namespace EntityDeveloper.DataAccess
{
    internal class DataAccessSchemaModelWalker : SchemaModelWalker
    {
        /// <summary>
        /// Starts from the base class's child lists and appends more, so everything the base
        /// returns is kept; a single child such as the discriminator is wrapped in a one-item list
        /// because the result holds lists, not elements.
        /// </summary>
        protected override List<System.Collections.IList> GetElementInfo(object element)
        {
            List<System.Collections.IList> result = base.GetElementInfo(element);

            if (element is DataAccessClass)
            {
                // A class contributes two extra lists, its discriminator and then its join tables,
                // in that order.
                result.Add(new List<DataAccessDiscriminator>(new DataAccessDiscriminator[] { ((DataAccessClass)element).Discriminator }));
                result.Add(((DataAccessClass)element).JoinTables);
            }
            else if (element is DataAccessDiscriminator)
            {
                // A discriminator contributes its one column, so a walk that reaches a
                // discriminator can go on to its column.
                result.Add(new List<DataAccessColumn>(new DataAccessColumn[] { ((DataAccessDiscriminator)element).Column }));
            }
            else if (element is DataAccessModelSettings)
            {
                // Model settings contribute their configuration settings as a one-item list.
                result.Add(new List<DataAccessConfigurationSettings>(new DataAccessConfigurationSettings[] { ((DataAccessModelSettings)element).ConfigurationSettings }));
            }
            
            return result;
        }
    }

    internal class DataAccessOidProvider : SchemaModelOIDProvider
    {
        public DataAccessOidProvider(ContextModel contextModel)
            : base(contextModel)
        {

        }

        /// <summary>
        /// Each override returns the full type name from Type.ToString(), such as
        /// EntityDeveloper.DataAccess.DataAccessProperty, giving the base provider the names of the
        /// data-access element types.
        /// </summary>
        protected override string GetPropertyTypeName()
        {
            return typeof(DataAccessProperty).ToString();
        }

        protected override string GetInheritanceTypeName()
        {
            return typeof(DataAccessInheritance).ToString();
        }

        protected override string GetComplexTypeTypeName()
        {
            return typeof(DataAccessComplexType).ToString();
        }

        protected override string GetEnumTypeTypeName()
        {
            return typeof(DataAccessEnumType).ToString();
        }

        protected override string GetAssociationTypeName()
        {
            return typeof(DataAccessAssociation).ToString();
        }

        protected override string GetClassTypeName()
        {
            return typeof(DataAccessClass).ToString();
        }

        protected override string GetRelationTypeName()
        {
            // Relations map to DataAccessRelationProperty, while associations use
            // DataAccessAssociation above.
            return typeof(DataAccessRelationProperty).ToString();
        }
    }

    internal class DataAccessSearchTargetProvider : EntityDeveloper.NetShell.SearchTargetProvider
    {
        public DataAccessSearchTargetProvider(ContextModel contextModel)
            : base(contextModel)
        {

        }
    }
}
