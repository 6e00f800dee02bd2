/*
 * Acts as the diagram controller for an enum type shape. Its icon, colour and documentation come
 * from the enum type, and the add-member action is AddEnumMemberAction. ApplyAssignState spreads
 * the assign highlight to every entity or complex type that has a property of this enum type, and
 * to each such property. For each one it resolves the view model and controller, skips it when
 * either is null, and refreshes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Devart.Diagram;
using Action = Devart.Diagram.Action;

namespace EntityDeveloper
{
	internal class EnumTypeController : EntityController
	{
		public EnumTypeController(ControllerService controllerService, IModel model) : base(controllerService, model)
		{
		}

		public EnumType GetEnumType()
		{
			return (EnumType)this.Class;
		}

		protected override void RegisterCommandHandlers()
		{
			base.RegisterCommandHandlers();
			// The model command handler is added after the base handlers.
			base.CommandHandlers.Add(new ModelCommandHandler(this, base.ControllerService));
		}

		protected override void ApplyAssignState(bool assign)
		{
			DiagramSyncService service = base.ControllerService.Diagram.GetService<DiagramSyncService>();
			// Union merges entities and complex types without duplicates, and the filter keeps
			// those with at least one property typed as this enum.
			foreach (BaseClass baseClass in ((IEnumerable<BaseClass>)this.GetEnumType().Model.Classes.OfType<BaseClass>().Union(this.GetEnumType().Model.ComplexTypes.OfType<BaseClass>())).Where(new Func<BaseClass, bool>(this.HasEnumTypeProperty)))
			{
				IModel viewModel = service.GetViewModel(baseClass);
				if (viewModel != null)
				{
					Controller controllerForModel = base.ControllerService.GetControllerForModel(viewModel);
					if (controllerForModel != null)
					{
						((EntityController)controllerForModel).IsAssign = assign;
						controllerForModel.Refresh(true);
					}
				}
				// Each matching property's own shape is toggled too, so the highlight shows at
				// property level as well as on the owning class.
				foreach (Property arg in baseClass.Properties.Where<Property>(new Func<Property, bool>(this.IsOfEnumType)))
				{
					IModel viewModel2 = service.GetViewModel(arg);
					if (viewModel2 != null)
					{
						Controller controllerForModel2 = base.ControllerService.GetControllerForModel(viewModel2);
						if (controllerForModel2 != null)
						{
							((PropertyAssignController)controllerForModel2).a(assign);
							controllerForModel2.Refresh(true);
						}
					}
				}
			}
		}

		protected override Bitmap GetIcon()
		{
			// The icon is loaded once and cached in lt.
			if (this.lt == null)
			{
				this.lt = ImageResources.g();
			}
			return this.lt;
		}

		protected internal override Action CreateAddMemberAction(bool add)
		{
			// Each call creates a new AddEnumMemberAction bound to this controller service.
			return new AddEnumMemberAction(base.ControllerService);
		}

		protected override Documentation GetDocumentation()
		{
			return this.GetEnumType().Documentation;
		}

		protected internal override Color GetShapeColor()
		{
			return this.GetEnumType().ShapeColor;
		}

		protected internal override void SetShapeColor(Color color)
		{
			this.GetEnumType().ShapeColor = color;
		}

		private bool HasEnumTypeProperty(BaseClass baseClass)
		{
			return baseClass.Properties.Any(new Func<Property, bool>(this.IsEnumTypeProperty));
		}

		private bool IsEnumTypeProperty(Property property)
		{
			// This matches by reference to the enum type returned by GetEnumType.
			return property.Type == this.GetEnumType();
		}

		private bool IsOfEnumType(Property property)
		{
			return property.Type == this.GetEnumType();
		}
	}
}
