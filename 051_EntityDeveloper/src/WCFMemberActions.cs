using Devart.Diagram;
namespace EntityDeveloper
{
    /// <summary>
    /// A specific action class to add a new property to the selected <see cref="ComplexType"/>.
    /// </summary>
    internal class AddPropertyAction : PrimarySelectionAction<ComplexTypeNode>
    {
        /// <summary>
        /// When true, adding a property ends without entering edit mode.
        /// </summary>
        private bool skipEdit;

        #region Constructor.

        public AddPropertyAction(ControllerService controllerService)
            : base(controllerService)
        {
            // Every new instance starts with skipping on, so in-place editing after an add happens
            // only when a caller sets it to false.
            SetSkipEdit(true);
        }
        #endregion

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetSkipEdit()
        {
            return skipEdit;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetSkipEdit(bool value)
        {
            skipEdit = value;
        }
        #region PrimarySelectionAction<T> implementation.

        /// <summary>
        /// Actually prepare <see cref="ComplexType"/> instance.
        /// </summary>
        /// <param name="node">A node holding the <see cref="ComplexType"/> to use.</param>
        /// <param name="context">The context model to use.</param>
        /// <param name="actionProvider">An action provider instance to use.</param>
        /// <param name="dialogProvider">A dialog provider instance to use.</param>
        /// <returns><value>True</value> if action succeed,<value>False</value> otherwise.</returns>
        protected override bool ApplyToSelection(ComplexTypeNode node, ContextModel context, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
        {
            ComplexType complexType = node.d();
            // The skip flag is forwarded to the provider as well, so the same setting governs how
            // the property is created, not just whether editing follows.
            Property newProperty = actionProvider.AddNewProperty((BaseClass)complexType, GetSkipEdit());
            if (newProperty != null)
            {
                // A null selection provider is passed; the new property becomes the selected
                // object, which the edit action started afterwards works on.
                Services.GetSelectionService(context).SelectObject((EntityDeveloper.ModelServices.ISelectionProvider)null, (object)newProperty);
            }
            //action was successful if property was added
            return newProperty != null;
        }

        /// <inheritdoc/>
        [System.Runtime.CompilerServices.SpecialName]
        public override string GetDisplayName()
        {
            return "Add Property...";
        }

        /// <summary>
        /// If the changes were applied - restarts the edit mode.
        /// </summary>
        /// <param name="controller">The current <see cref="Controller"/>.</param>
        /// <returns>True if the execution has been successful, otherwise false.</returns>
        protected override bool InternalExecute(Controller controller)
        {
            bool retValue = base.InternalExecute(controller);

            // Edit mode is started only after the base execution reports success, so a failed or
            // cancelled add never opens an editor, and only when skipping was switched off after
            // construction.
            if (retValue && !GetSkipEdit())
                controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();

            return retValue;
        }
        #endregion
    }

    /// <summary>
    /// A specific action class to add a new member to the selected <see cref="EnumType"/>.
    /// </summary>
    internal class AddEnumMemberAction : PrimarySelectionAction<EnumTypeNode>
    {
        #region Constructor.

        public AddEnumMemberAction(ControllerService controllerService)
            : base(controllerService)
        {
        }
        #endregion

        #region PrimarySelectionAction<T> implementation.

        /// <summary>
        /// Actually prepare <see cref="EnumType"/> instance.
        /// </summary>
        /// <param name="node">A node holding the <see cref="EnumType"/> to use.</param>
        /// <param name="context">The context model to use.</param>
        /// <param name="actionProvider">An action provider instance to use.</param>
        /// <param name="dialogProvider">A dialog provider instance to use.</param>
        /// <returns><value>True</value> if action succeed,<value>False</value> otherwise.</returns>
        protected override bool ApplyToSelection(EnumTypeNode node, ContextModel context, ModelActionProvider actionProvider, ModelDialogProvider dialogProvider)
        {
            EnumType enumType = node.d();
            // A null result means no member was added, and the action then reports failure without
            // touching the selection.
            EnumTypeMember newEnumTypeMember = actionProvider.AddNewEnumTypeMember(enumType);
            if (newEnumTypeMember != null)
            {
                    // Selecting the new member first matters because the edit action run after
                    // this method returns acts on the current selection.
                    Services.GetSelectionService(context).SelectObject((EntityDeveloper.ModelServices.ISelectionProvider)null, (object)newEnumTypeMember);
            }
            //action was successful if member was added
            return newEnumTypeMember != null;
        }

        /// <summary>
        /// If the changes were applied - restarts the edit mode.
        /// </summary>
        /// <param name="controller">The current <see cref="Controller"/>.</param>
        /// <returns>True if the execution has been successful, otherwise false.</returns>
        protected override bool InternalExecute(Controller controller)
        {
            bool retValue = base.InternalExecute(controller);

            // Unlike adding a property there is no skip setting here, so every successful add goes
            // straight into editing the new member.
            if (retValue)
                controllerService.InteractionService.ActionService.ExecuteAction<EditAction>();

            return retValue;
        }

        /// <inheritdoc/>
        [System.Runtime.CompilerServices.SpecialName]
        public override string GetDisplayName()
        {
            return "Add Member";
        }
        #endregion
    }
}
