/*
 * Acts as the diagram controller for a complex type shape. It takes its icon, colour and
 * documentation from the complex type and routes relation-property commands to the child
 * controller for RelationProperties. ApplyAssignState spreads the assign highlight to every
 * diagram element linked to this type: entities at the other end of associations, association and
 * association-end shapes, and classes or complex types with properties of this type together with
 * those properties. For each element it resolves the view model through DiagramSyncService, then
 * the controller, skips it if either is null, sets the flag and refreshes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Devart.Diagram;
using Action = Devart.Diagram.Action;

namespace EntityDeveloper
{
	internal class ComplexTypeController : EntityController
	{
		public ComplexTypeController(ControllerService controllerService, IModel model) : base(controllerService, model)
		{
			// Both action types are registered in addition to the base entity actions, so the
			// shape's menus offer complex-type and item actions.
			base.RegisterAdditionalActions(new Type[]
			{
				typeof(ComplexTypeAction)
			});
			base.RegisterAdditionalActions(new Type[]
			{
				typeof(ComplexTypeItemAction)
			});
		}

		public ComplexType GetComplexType()
		{
			return (ComplexType)this.Class;
		}

		protected override void FillShape(IShape shapeToFill)
		{
			base.FillShape(shapeToFill);
			// After the base fill, the second child shape is refreshed. The count check protects
			// shapes with fewer than two children.
			if (base.Children.Count > 1)
			{
				base.Children[1].Refresh();
			}
		}

		protected override void RegisterCommandHandlers()
		{
			base.RegisterCommandHandlers();
			// The model command handler is added after the base handlers, so it follows them in
			// the list.
			base.CommandHandlers.Add(new ModelCommandHandler(this, base.ControllerService));
		}

		protected override void ApplyAssignState(bool assign)
		{
			DiagramSyncService service = base.ControllerService.Diagram.GetService<DiagramSyncService>();
			foreach (Association association in ((BaseClass)this.GetComplexType()).Model.Associations)
			{
				// When this type is the parent end, the child end's entity is highlighted. A
				// self-association matches both this block and the next one.
				if (association.Parent.RelationClass == this.GetComplexType())
				{
					IModel viewModel = service.GetViewModel(association.Child.RelationClass);
					if (viewModel != null)
					{
						Controller controllerForModel = base.ControllerService.GetControllerForModel(viewModel);
						if (controllerForModel != null)
						{
							((EntityController)controllerForModel).IsAssign = assign;
							controllerForModel.Refresh(true);
						}
					}
				}
				if (association.Child.RelationClass == this.GetComplexType())
				{
					IModel viewModel2 = service.GetViewModel(association.Parent.RelationClass);
					if (viewModel2 != null)
					{
						Controller controllerForModel2 = base.ControllerService.GetControllerForModel(viewModel2);
						if (controllerForModel2 != null)
						{
							((EntityController)controllerForModel2).IsAssign = assign;
							controllerForModel2.Refresh(true);
						}
					}
				}
				// For any association touching this type, the association shape and both end
				// shapes are toggled. The casts assume these controllers are AssignableController
				// and ClassAssignController; any other type throws InvalidCastException.
				if (association.Parent.RelationClass == this.GetComplexType() || association.Child.RelationClass == this.GetComplexType())
				{
					IModel viewModel3 = service.GetViewModel(association);
					if (viewModel3 != null)
					{
						Controller controllerForModel3 = base.ControllerService.GetControllerForModel(viewModel3);
						if (controllerForModel3 != null)
						{
							((AssignableController)controllerForModel3).b(assign);
							controllerForModel3.Refresh(true);
						}
					}
					viewModel3 = service.GetViewModel(association.Parent);
					if (viewModel3 != null)
					{
						Controller controllerForModel4 = base.ControllerService.GetControllerForModel(viewModel3);
						if (controllerForModel4 != null)
						{
							((ClassAssignController)controllerForModel4).a(assign);
							controllerForModel4.Refresh(true);
						}
					}
					viewModel3 = service.GetViewModel(association.Child);
					if (viewModel3 != null)
					{
						Controller controllerForModel5 = base.ControllerService.GetControllerForModel(viewModel3);
						if (controllerForModel5 != null)
						{
							((ClassAssignController)controllerForModel5).a(assign);
							controllerForModel5.Refresh(true);
						}
					}
				}
			}
			// Union merges entities and complex types without duplicates. The filter keeps only
			// those declaring a property typed as this complex type, which can include this
			// complex type itself.
			foreach (BaseClass baseClass in ((IEnumerable<BaseClass>)((BaseClass)this.GetComplexType()).Model.Classes.OfType<BaseClass>().Union(((BaseClass)this.GetComplexType()).Model.ComplexTypes.OfType<BaseClass>())).Where(new Func<BaseClass, bool>(this.HasComplexTypeProperty)))
			{
				IModel viewModel4 = service.GetViewModel(baseClass);
				if (viewModel4 != null)
				{
					Controller controllerForModel6 = base.ControllerService.GetControllerForModel(viewModel4);
					if (controllerForModel6 != null)
					{
						((EntityController)controllerForModel6).IsAssign = assign;
						controllerForModel6.Refresh(true);
					}
				}
				// Each property whose type is this complex type is highlighted on its own shape as
				// well as through its owner.
				foreach (Property arg in baseClass.Properties.Where<Property>(new Func<Property, bool>(this.IsOfComplexType)))
				{
					IModel viewModel5 = service.GetViewModel(arg);
					if (viewModel5 != null)
					{
						Controller controllerForModel7 = base.ControllerService.GetControllerForModel(viewModel5);
						if (controllerForModel7 != null)
						{
							((PropertyAssignController)controllerForModel7).a(assign);
							controllerForModel7.Refresh(true);
						}
					}
				}
			}
		}

		protected override Bitmap GetIcon()
		{
			// The icon is loaded once and cached in og.
			if (this.og == null)
			{
				this.og = ImageResources.h();
			}
			return this.og;
		}

		protected internal override Action CreateAction(bool add)
		{
			// The toggle action is told through a(add) whether it assigns or unassigns.
			ToggleAssignAction action = new ToggleAssignAction(base.ControllerService);
			action.a(add);
			return action;
		}

		protected override Documentation GetDocumentation()
		{
			return ((BaseClass)this.GetComplexType()).Documentation;
		}

		protected internal override Color GetShapeColor()
		{
			return this.GetComplexType().ShapeColor;
		}

		protected internal override void SetShapeColor(Color color)
		{
			this.GetComplexType().ShapeColor = color;
		}

		protected override void ExecuteCommand(object sender, CommandExecuteEventArgs e)
		{
			// Only AddChildCommand is handled here; other commands fall through without reaching
			// the base handler.
			AddChildCommand addChildCommand = e.Command as AddChildCommand;
			if (addChildCommand != null)
			{
				ComplexTypeVwModel complexTypeModel = (ComplexTypeVwModel)base.Model;
				// Relation-property children belong to the RelationProperties compartment, so they
				// go to its controller. Everything else, or a missing compartment, goes to the
				// base.
				if (addChildCommand.Child is RelationPropertyVwModel && complexTypeModel.RelationProperties != null)
				{
					base.ControllerService.GetControllerForModel(complexTypeModel.RelationProperties).Execute(addChildCommand);
					return;
				}
				base.ExecuteCommand(sender, e);
			}
		}

		protected override void ValidateCommand(object sender, CommandValidateEventArgs e)
		{
			// A command supported by the base stays supported. Otherwise support is borrowed from
			// the RelationProperties controller, and false is used when there is none.
			base.ValidateCommand(sender, e);
			if (e.IsSupported)
			{
				return;
			}
			ComplexTypeVwModel complexTypeModel = (ComplexTypeVwModel)base.Model;
			Controller controller = (complexTypeModel.RelationProperties == null) ? null : base.ControllerService.GetControllerForModel(complexTypeModel.RelationProperties);
			e.IsSupported = (controller != null && controller.IsCommandSupported(e.Command));
		}

		/// <summary>
		/// Matches a class that has at least one property typed as this complex type.
		/// </summary>
		private bool HasComplexTypeProperty(BaseClass baseClass)
		{
			return baseClass.Properties.Any(new Func<Property, bool>(this.IsComplexTypeProperty));
		}

		private bool IsComplexTypeProperty(Property property)
		{
			return property.Type == this.GetComplexType();
		}

		/// <summary>
		/// Uses the same test as IsComplexTypeProperty and serves as the per-property filter in
		/// ApplyAssignState.
		/// </summary>
		private bool IsOfComplexType(Property property)
		{
			return property.Type == this.GetComplexType();
		}
	}
}
