/*
 * Discriminator settings of an NHibernate class, shown in the property grid as an expandable
 * object. It owns one discriminator column, created with discriminator usage and pointed back at
 * this object. Formula reads and writes that column's formula rather than a field of its own. The
 * type, Force and Insert settings raise change notifications only when the value actually changes,
 * and the model is reached through the owning class.
 */
using System;

using Devart.ObjectModel;

using System.ComponentModel;
using System.Drawing.Design;
using EntityDeveloper.Common;
using Devart.ObjectModel.Database;
using Devart.ObjectModel.Database.Design;
using Devart.ObjectModel.Reverse;
using EntityDeveloper.Common.UI.PropertyGridLibrary.Attributes;
using Devart.ObjectModel.Metadata;
using EntityDeveloper.EditorDialogs.PropertyEditors;
using System.Runtime.Serialization;
using Devart.ObjectModel.Design;
using Devart.ObjectModel.Model;
using Devart.ObjectModel.Metadata.Db4o;

namespace EntityDeveloper.NHibernate
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DataContract]
    public class HibernateDiscriminator : NotifiedPropertyObjectBase, IModelAccessor
    {
        [DataMember]
        private HibernateClass owner;
        /// <summary>
        /// The constructor creates it and no member here reassigns it, so Column and Formula refer
        /// to the same object.
        /// </summary>
        [DataMember]
        private HibernateColumn discriminatorColumn;
        [DataMember]
        private HibernateType discriminatorType;
        [DataMember]
        private bool force;
        [DataMember]
        private bool insert;

        /// <summary>
        /// Defaults are String type, Insert true and Force false, matching the DefaultValue
        /// attributes on those properties.
        /// </summary>
        public HibernateDiscriminator(HibernateClass owner)
        {
            this.owner = owner;
            discriminatorColumn = new HibernateColumn(HibernateColumnUsage.Discriminator);
            // The column's Owner is this discriminator, not the class.
            discriminatorColumn.Owner = this;

            discriminatorType = HibernateType.String;
            insert = true;
        }

        [Browsable(false)]
        public HibernateClass Owner
        {
            get { return owner; }
        }

        [Description("The discriminator column.")]
        [MergableProperty(false), Editor(typeof(HibernateColumnEditor), typeof(UITypeEditor)), DisplayName("Column"), Category("General")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public HibernateColumn Column
        {
            get { return discriminatorColumn; }
        }

        [Description("Type of the discriminator column."), Category("General"), DefaultValue(HibernateType.String), TypeConverter(typeof(HibernateTypeConverter)), DisplayName("Type")]
        public HibernateType Type
        {
            get { return discriminatorType; }
            set
            {
                // Equal values return early with no notifications, the same as in Force and
                // Insert.
                if (value != discriminatorType)
                {
                    SendPropertyChanging("Type");
                    discriminatorType = value;
                    SendPropertyChanged("Type");
                }  
            }
        }

        [Description("\"Force\" NHibernate to specify allowed discriminator values even when retrieving all instances of the root class."), DisplayName("Force"), Category("General"), DefaultValue(false)]
        public bool Force
        {
            get { return force; }
            set
            {
                if (value != force)
                {
                    SendPropertyChanging("Force");
                    force = value;
                    SendPropertyChanged("Force");
                }  
            }
        }

        [Category("General"), DefaultValue(true)]
        [Description("Set this to false if your discriminator column is also part of a mapped composite identifier.")]
        [DisplayName("Insert")]
        public bool Insert
        {
            get { return insert; }
            set 
            { 
                if (value != insert)
                {
                    SendPropertyChanging("Insert");
                    insert = value;
                    SendPropertyChanged("Insert");
                }  
            }
        }

        [DisplayName("Formula")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("General"), Description("An arbitrary SQL expression that is executed when a type has to be evaluated.")]
        public string Formula
        {
            get { return discriminatorColumn.Formula; }
            // Writes through to the column, so the formula is stored with the column and not here.
            set { discriminatorColumn.Formula = value; }
        }

        public override string ToString()
        {
            // The column's own text serves as this object's summary in the grid.
            return discriminatorColumn.ToString();
        }

        public ContextModel Model
        {
            // Null when there is no owning class.
            get { return (Owner != null) ? Owner.Model : null; }
        }
    }
}
