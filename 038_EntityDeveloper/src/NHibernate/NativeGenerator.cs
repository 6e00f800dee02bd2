/*
 * Describes the "native" identity generator. Its optional settings are sequence, table, column,
 * where and max_lo, and each is kept as a string entry in the inherited Parameters dictionary.
 * Each setter raises changing and changed notifications only when the new value differs from what
 * it reads back. A null or empty string removes the key instead of storing it, and a missing key
 * reads back as string.Empty. MaxLo is stored as decimal text, and -1 stands for a missing key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace EntityDeveloper.NHibernate
{
    /// <summary>
    /// Defines 'native' identity generator
    /// </summary>
    public class NativeGenerator : IdGenerator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NativeGenerator"/> class.
        /// </summary>
        public NativeGenerator()
            : base()
        {
            // The name field identifies this generator type.
            name = "native";
        }

        /// <summary>
        /// Gets or sets the name of the database sequence.
        /// </summary>
        [Description("Name of the database sequence."), DisplayName("Sequence"), Browsable(true), RefreshProperties(RefreshProperties.Repaint)]
        public string Sequence
        {
            get { return GetParameterValue("sequence"); }
            set
            {
                // The comparison uses the read-back value, so on a fresh generator, assigning null
                // still differs from string.Empty: the notifications fire and Remove finds
                // nothing.
                if (GetParameterValue("sequence") != value)
                {
                    SendPropertyChanging("Sequence");
                    // Storing only non-empty text keeps unset options out of Parameters.
                    if (!String.IsNullOrEmpty(value))
                        Parameters["sequence"] = value;
                    else
                        Parameters.Remove("sequence");
                    SendPropertyChanged("Sequence");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the table as a source of hi values.
        /// </summary>
        [Description("Name of the table as a source of hi values."), DisplayName("Table"), Browsable(true), RefreshProperties(RefreshProperties.Repaint)]
        public string Table
        {
            get { return GetParameterValue("table"); }
            set
            {
                if (GetParameterValue("table") != value)
                {
                    SendPropertyChanging("Table");
                    if (!String.IsNullOrEmpty(value))
                        Parameters["table"] = value;
                    else
                        Parameters.Remove("table");
                    SendPropertyChanged("Table");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the column as a source of hi values.
        /// </summary>
        [Description("Name of the column as a source of hi values."), DisplayName("Column"), Browsable(true), RefreshProperties(RefreshProperties.Repaint)]
        public string Column
        {
            get { return GetParameterValue("column"); }
            set
            {
                if (GetParameterValue("column") != value)
                {
                    SendPropertyChanging("Column");
                    if (!string.IsNullOrEmpty(value))
                        Parameters["column"] = value;
                    else
                        Parameters.Remove("column");
                    SendPropertyChanged("Column");
                }
            }
        }

        /// <summary>
        /// Gets or sets an SQL WHERE condition used when retrieving hi values.
        /// </summary>
        [Description("An arbitrary SQL WHERE condition to be used when retrieving objects of hi values."), DisplayName("Where"), Browsable(true), RefreshProperties(RefreshProperties.Repaint)]
        public string Where
        {
            get { return GetParameterValue("where"); }
            set
            {
                if (GetParameterValue("where") != value)
                {
                    SendPropertyChanging("Where");
                    if (!String.IsNullOrEmpty(value))
                        Parameters["where"] = value;
                    else
                        Parameters.Remove("where");
                    SendPropertyChanged("Where");
                }
            }
        }

        /// <summary>
        /// Gets or sets the hilo identifier blocks.
        /// </summary>
        [DefaultValue(-1), RefreshProperties(RefreshProperties.Repaint), Browsable(true)]
        public long MaxLo
        {
            get
            {
                return GetMaxLo();
            }
            set
            {
                // The value is compared with the parsed parameter, so assigning the current number
                // raises no notifications.
                if (this.GetMaxLo() != value)
                {
                    this.SendPropertyChanging("MaxLo");
                    // For example, 100 is stored as "100", while -1 removes max_lo entirely.
                    if (value != -1L)
                    {
                        this.Parameters["max_lo"] = value.ToString();
                    }
                    else
                    {
                        this.Parameters.Remove("max_lo");
                    }
                    this.SendPropertyChanged("MaxLo");
                }
            }
        }

        private long GetMaxLo()
        {
            string str;
            // A missing or empty max_lo reads as -1; other text goes to long.Parse, which throws
            // on non-numeric input.
            if ((this.Parameters.TryGetValue("max_lo", out str) && !string.IsNullOrEmpty(str)))
            {
                return long.Parse(str);
            }
            return -1L;
        }

        /// <summary>
        /// Returns an value of arbitrary parameter.
        /// </summary>
        private string GetParameterValue(string name)
        {
            string value;
            // A missing key reads as string.Empty, so callers never get null for an absent
            // parameter.
            if (Parameters.TryGetValue(name, out value))
                return value;
            else
                return string.Empty;
        }
    }


}
