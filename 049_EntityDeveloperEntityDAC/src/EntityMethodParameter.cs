/*
 * A stored-procedure parameter of an entity method, carrying a database type name, a source name
 * and a position on top of the general parameter. The constructors chain, so the parameterless and
 * name-only forms create a String input parameter with DbType "varchar". The three-argument form
 * leaves DbType null. Source reports Name until a source is given.
 */
using System;
using System.Drawing.Design;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Data;
using Devart.ObjectModel;
using Devart.Common;

namespace EntityDeveloper.EntityDAC
{
    public class EntityMethodParameter : MethodParameter
    {
        private string dbType;
        private string source;
        /// <summary>
        /// -1 until a position is assigned.
        /// </summary>
        private int procedurePosition = -1;

        public EntityMethodParameter()
            : this(string.Empty)
        {
        }

        public EntityMethodParameter(string name)
            : this(name, EntityDataType.String, ParameterDirection.Input)
        {
            // Runs after the three-argument constructor, so only the name-based constructors get
            // "varchar".
            dbType = "varchar";
        }

        public EntityMethodParameter(string name, EntityDataType type, ParameterDirection direction)
            : base(name)
        {
            Type = type;
            this.direction = direction;
            source = string.Empty;
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Source")]
        [Description("The name of the stored procedure parameter.")]
        [Category("General")]
        public string Source
        {
            // For Name "id" with no source set, "id" is returned; setting Source to null or ""
            // brings the fallback back. The setter compares against the stored field, not this
            // computed value.
            get
            {
                if (string.IsNullOrEmpty(source))
                    return Name;
                return source;
            }
            set
            {
                if (source != value)
                {
                    SendPropertyChanging("Source");
                    source = value;
                    SendPropertyChanged("Source");
                }
            }
        }

        public string DbType
        {
            get
            {
                return dbType;
            }
            set
            {
                if (dbType != value)
                {
                    SendPropertyChanging("DbType");
                    dbType = value;
                    SendPropertyChanged("DbType");
                }
            }
        }

        /// <summary>
        /// The setter raises no change notifications.
        /// </summary>
        [Browsable(false)]
        public int ProcedurePosition
        {
            get
            {
                return procedurePosition;
            }
            set
            {
                procedurePosition = value;
            }
        }        
    }
}
