/*
 * Storage-model function parameter with a direction, which defaults to Input, and a back-reference
 * to its function. Direction raises changing and changed notifications only on an actual change.
 * Function is hidden from the property grid and set without notification.
 */
using System.ComponentModel;
using System.Data;

namespace EntityDeveloper.Storage
{
    public class StorageParameterBase : StorageModelObjectBase
    {
        private ParameterDirection direction;
        private StorageFunctionBase function;

        public StorageParameterBase()
        {
            direction = ParameterDirection.Input;
        }

        [Browsable(false)]
        public StorageFunctionBase Function
        {
            get { return function; }
            set { function = value; }
        }
        
        [Description("The direction of the parameter.")]
        [Category("General")]
        [DisplayName("Direction")]
        public ParameterDirection Direction
        {
            get { return direction; }
            set 
            { 
                if (direction != value)
                {
                    SendPropertyChanging("Direction");
                    direction = value; 
                    SendPropertyChanged("Direction");
                }
            }
        }
    }
}
