/*
 * Holds one argument binding of a method mapping: the method parameter it feeds, the class
 * property that supplies the value, and which row version of that property to use. Each setter
 * raises changing and changed notifications only when the value actually differs.
 */
using System.ComponentModel;

namespace EntityDeveloper.Linq
{
    public class LinqClassMethodMappingArgument : NotifiedPropertyObjectBase
    {

        #region Ctor
        /// <summary>
        /// Leaves both links null and uses the Current row version, the same state
        /// RebuildArgumentMappings gives a parameter with no matching property.
        /// </summary>
        public LinqClassMethodMappingArgument()
        {
            parameter = null;
            property = null;
            rowVersion = RowVersion.Current;
        }
        public LinqClassMethodMappingArgument(LinqMethodParameter parameter, LinqProperty property, RowVersion rowVersion)
        {
            this.parameter = parameter;
            this.property = property;
            this.rowVersion = rowVersion;
        }
        #endregion

        #region Fields
        private LinqMethodParameter parameter;

        private LinqProperty property;

        private RowVersion rowVersion;
        #endregion

        #region Public properties

        public LinqMethodParameter Parameter
        {
            get { return parameter; }
            set
            {
                if (parameter != value)
                {
                    SendPropertyChanging("Parameter");
                    parameter = value;
                    SendPropertyChanged("Parameter");
                }
            }
        }

        public LinqProperty Property
        {
            get { return property; }
            set
            {
                if (property != value)
                {
                    SendPropertyChanging("Property");
                    property = value;
                    SendPropertyChanged("Property");
                }
            }
        }

        /// <summary>
        /// The DefaultValue equals the Current value the parameterless constructor sets, so a
        /// designer that honours it treats Current as unchanged.
        /// </summary>
        [DefaultValue(RowVersion.Current)]
        public RowVersion RowVersion
        {
            get { return rowVersion; }
            set
            {
                if (rowVersion != value)
                {
                    SendPropertyChanging("RowVersion");
                    rowVersion = value;
                    SendPropertyChanged("RowVersion");
                }
            }
        }

        #endregion
    }
}
