/*
 * Data-contract types that bundle a copied model object with its optional shape size and collapsed
 * state and a list of dependent objects, so that all of them are serialized together as one unit.
 */
using System.Runtime.Serialization;
using Devart.Diagram;
using System.Collections.Generic;
namespace EntityDeveloper
{
	[DataContract]
	public class CopiedObjectInfo
	{
		[DataMember] public object ModelObject;
		[DataMember] public ShapeViewInfo ShapeViewInfo;
		[DataMember] public List<object> DependencyObjects;

		/// <summary>
		/// The view info is left null, so the copy carries no shape size or collapsed state.
		/// </summary>
		public CopiedObjectInfo(object modelObject)
			: this(modelObject, null)
		{
		}

		public CopiedObjectInfo(object modelObject, ShapeViewInfo viewInfo)
		{
			this.ModelObject = modelObject;
			this.ShapeViewInfo = viewInfo;
			this.DependencyObjects = new List<object>();
		}
	}

	[DataContract]
	public class ShapeViewInfo
	{
		[DataMember] public SizeD Size;
		[DataMember] public bool IsCollapsed;

		public ShapeViewInfo()
		{
			// A shape starts collapsed unless the caller sets IsCollapsed to false.
			IsCollapsed = true;
		}
	}
}
