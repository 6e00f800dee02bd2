/*
 * Routes delete requests for one context model to that model's action provider. A caller can wrap
 * the target in DeleteActionObject to say whether storage is deleted too, while a bare object is
 * deleted without storage.
 */
using System;
using System.Drawing.Design;
using Devart.ObjectModel;

namespace EntityDeveloper
{

    class SchemaModelActionService : IActionService
    {
        ContextModel contextModel = null;
        public SchemaModelActionService(ContextModel contextModel)
        {
            this.contextModel = contextModel;
        }

        #region IActionService Members

        public void DeleteObject(object o)
        {
            // Checked on every call, because the constructor accepts null.
            if (contextModel == null)
                throw new ArgumentNullException("contextModel");

            ModelActionProvider amap = Services.GetActionProvider(contextModel);
            if (o is DeleteActionObject)
                amap.DeleteObject(((DeleteActionObject)o).Object, ((DeleteActionObject)o).DeleteWithStorage);
            else
                amap.DeleteObject(o, false);
        }
        #endregion
    }

    public class DeleteActionObject
    {
        /// <summary>
        /// Defaults to keeping storage, which matches the bare-object path in DeleteObject.
        /// </summary>
        public DeleteActionObject(object obj)
            : this(obj, false)
        {
        }

        public DeleteActionObject(object obj, bool deleteWithStorage)
        {
            this.Object = obj;
            this.DeleteWithStorage = deleteWithStorage;
        }

        public object Object { get; private set; }
        public bool DeleteWithStorage { get; private set; }
    }
}
