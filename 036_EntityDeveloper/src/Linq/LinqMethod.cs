/*
 * Adds LINQ-specific properties and parameter cleanup to a base method type that derived classes
 * complete by supplying a return signature. Source and Pipelined raise change notifications around
 * each real change. Removing a parameter clears its arguments from the insert, update and delete
 * method mappings of every class in the owning context model.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using EntityDeveloper;

namespace EntityDeveloper.Linq
{
    public abstract class LinqMethod : Method
    {
        public abstract Type GetReturnSignature();

        public LinqMethod()
        {
            pipelined = false;
            source = string.Empty;
            description = null;
        }

        /// <summary>
        /// Validation for these methods is done by LinqValidator.
        /// </summary>
        protected override Validator CreateValidator()
        {
            return new LinqValidator(this);
        }

        /// <summary>
        /// Nothing happens when the method has no owning model. The parameter is cast to
        /// LinqMethodParameter, so any other parameter type throws an InvalidCastException. For
        /// each class, a mapping is cleared only when it has a method set, whichever method that
        /// is.
        /// </summary>
        protected override void RemovedParameter(MethodParameter parameter)
        {
            if (contextModel != null)
			{
                foreach (LinqClass classType in contextModel.Classes)
                {
                    if (classType.InsertMethodMapping.Method != null)
                        classType.InsertMethodMapping.ClearArgumentsFor((LinqMethodParameter)parameter);

                    if (classType.UpdateMethodMapping.Method != null)
                        classType.UpdateMethodMapping.ClearArgumentsFor((LinqMethodParameter)parameter);

                    if (classType.DeleteMethodMapping.Method != null)
                        classType.DeleteMethodMapping.ClearArgumentsFor((LinqMethodParameter)parameter);
                }
			}
        }

        #region Properties

        [Editor(typeof(MethodReturnTypeEditor), typeof(UITypeEditor))]
        public override object ReturnType
        {
            get { return base.ReturnType; }
            set { base.ReturnType = value; }
        }
		
		[RefreshProperties(RefreshProperties.Repaint)]
        [DisplayName("Source")]
		[Description("Name of the database object.")]
        [Category("General")]
        [DefaultValue("")]
        [Browsable(true)]
        public string Source
        {
            get { return source; }
            set
            {
                
                // Assigning an equal value raises no events; otherwise listeners see Changing
                // before the field updates and Changed after it.
                if (source != value)
                {
                    SendPropertyChanging("Source");
                    source = value;
                    SendPropertyChanged("Source");
                }
            }
        }

        [DefaultValue(false)]
        [Description("Specifies where database function is a pipelined function.")]        
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("General")]            
        [DisplayName("Pipelined")]
        public bool Pipelined
        {
            get { return this.pipelined; }
            set
            {
                if (pipelined != value)
                {
                    SendPropertyChanging("Pipelined");
                    this.pipelined = value;
                    SendPropertyChanged("Pipelined");
                }
            }
        }
        
        /// <summary>
        /// Id is stored in the description field and is hidden from the property grid; setting it
        /// raises no change notifications.
        /// </summary>
        [Browsable(false)]
        public string Id
        {
            get { return description; }
            set { description = value; }
        }
        
        [Browsable(false)]
        internal LinqContextModel ContextModel
        {
            // Returns null when the owning model is not a LinqContextModel.
            get { return contextModel as LinqContextModel; }
            set { contextModel = value; }
        }

        #endregion

        #region Fields
        private bool pipelined;
        private string source;
        private string description;
        #endregion
    }
}
