/*
 * Holds one condition of an entity-to-table mapping: a storage column, a comparison kind and a
 * value, all serialized as data members. EntityTableMapping keeps these in its Conditions
 * collection. Each setter raises the changing notification, stores the value and then raises the
 * changed notification, but only when the new value differs from the current one, so assigning the
 * same value raises no events.
 */
namespace EntityDeveloper.EntityFramework.Mapping
{
    using System;
    using System.Runtime.Serialization;

    using Devart.ObjectModel;

    using EntityDeveloper.EntityFramework.Storage;

    [DataContract]
    public class ConditionMapping : NotifiedPropertyObjectBase
    {
        #region Variables

        [DataMember]
        private MappingConditionType fType;

        [DataMember]
        private StorageColumn fColumn;

        [DataMember]
        private string fValue;

        #endregion

        #region Constructors

        /// <summary>
        /// A new condition starts as an Equal comparison with an empty value string and no column,
        /// so the column has to be assigned before the condition refers to anything.
        /// </summary>
        public ConditionMapping()
        {
            this.fType = MappingConditionType.Equal;
            this.fValue = String.Empty;
        }

        #endregion

        #region Properties

        public StorageColumn Column
        {
            get { return this.fColumn; }
            set
            {
                if (this.fColumn != value)
                {
                    SendPropertyChanging("Column");
                    this.fColumn = value;
                    SendPropertyChanged("Column");
                }
            }
        }

        public MappingConditionType ConditionType
        {
            get { return this.fType; }
            set
            {
                if (this.fType != value)
                {
                    SendPropertyChanging("ConditionType");
                    this.fType = value;
                    SendPropertyChanged("ConditionType");
                }
            }
        }

        public string Value
        {
            get { return this.fValue; }
            set
            {
                if (this.fValue != value)
                {
                    SendPropertyChanging("Value");
                    this.fValue = value;
                    SendPropertyChanged("Value");
                }
            }
        }

        #endregion
    }
}
