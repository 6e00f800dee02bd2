using System;
using System.Data;
using EntityDeveloper.Core;
using EntityDeveloper.Core.DataAccess.EntryProperties;

namespace EntityDeveloper.EntityFramework
{
    /// <summary>
    /// A method parameter for the Entity Framework model.
    /// </summary>
    public class EntityMethodParameter : MethodParameter
    {
        #region Constructors (3) 

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityMethodParameter" /> class.
        /// </summary>
        public EntityMethodParameter()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityMethodParameter" /> class.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        public EntityMethodParameter(string name)
            : this(name, EntityDataType.Int32, ParameterDirection.Input)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityMethodParameter" /> class.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="type">The type of the parameter.</param>
        /// <param name="direction">The direction of the parameter.</param>
        public EntityMethodParameter(string name, EntityDataType type, ParameterDirection direction)
            : base(name)
        {
            // Type goes through its property setter while direction is written straight to the
            // field, so only the type assignment runs any setter logic during construction.
            Type = type;
            this.direction = direction;
        }
        #endregion Constructors 

        /// <summary>
        /// Rejects names starting with an underscore before deferring to the base checks, so "_id"
        /// fails here even if the base would accept it; a null name skips this test and is left to
        /// the base.
        /// </summary>
        public override void ValidateName(string name)
        {
            if (name != null && name.StartsWith("_"))
                throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "Name"));

            base.ValidateName(name);
        }
    } 
}
