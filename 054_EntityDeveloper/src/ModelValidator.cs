/*
 * Base for validators that check a whole ContextModel and report to the shell's error list.
 * Validate calls PrepareModel, which clears, and then the subclass's ValidateModel. Clear rebuilds
 * the list of validable objects (class and complex type properties, the types themselves, enum
 * types, associations and methods) and clears each object's own validator. Subclasses record
 * findings through AddError, AddWarning and AddBulkError, which put each error both in this result
 * and in the target's validator result. Finish finishes the child validators, empties the object
 * list and, when UseErrorList is set, writes the result to the error list service. UpdateStatus
 * sets IsValid on the model and on its objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.ObjectModel;
using Devart.Shell;
using EntityDeveloper.Storage;

namespace EntityDeveloper
{
    public abstract class ModelValidator : Validator
    {
        private ContextModel model;
        /// <summary>
        /// Cached by ValidableObjects, rebuilt by Clear and emptied by Finish.
        /// </summary>
        private List<IValidable> validableObjects;
        /// <summary>
        /// Defaults to true, so Finish writes to the error list unless a caller turns it off.
        /// </summary>
        private bool useErrorList = true;
    
        /// <summary>
        /// Format arguments: {0} is the kind of object (class, property, complex type, method) and
        /// {1} is its name.
        /// </summary>
        protected const string IncompatibleIdentifierMessage = 
            "The {0} name '{1}' is not compatible with the current language option. "+
            "It will be changed during generation.";

        public ModelValidator(ContextModel model)
            : base(model)
        {
            this.model = model;
            // By default OutputErrors empties the error list before writing.
            ClearErrorList = true;
        }

        public override void Validate()
        {
            PrepareModel();
            ValidateModel();
        }

        protected virtual void PrepareModel()
        {
            Clear();
        }
        
        protected abstract void ValidateModel();
        
        public override void Clear()
        {
            base.Clear();

            // Rebuilt on every Clear, so objects added to or removed from the model since the last
            // run are picked up before their validators are cleared.
            validableObjects = GetAllValidableObjects();

            foreach (IValidable validable in ValidableObjects)
                validable.Validator.Clear();
        }

        public override void Finish()
        {
            // Runs before the list is emptied, so each child validator finishes on the same
            // objects that were cleared for this run.
            foreach (IValidable validable in ValidableObjects)
                validable.Validator.Finish();

            // The list is emptied, not set to null, so ValidableObjects returns no objects until
            // the next Clear rebuilds it.
            validableObjects.Clear();

            if (useErrorList)
                OutputErrors();
        }

        private void OutputErrors()
        {
            // Without an error list service nothing is written, and ClearErrorList has no effect.
            if (Services.GetErrorListService() != null)
            {
                if (ClearErrorList)
                    Services.GetErrorListService().Clear();

                // An empty result produces one Information entry instead of leaving the list
                // blank.
                if (result.IsEmpty)
                    Services.GetErrorListService().AddModelEntry(ContextModel, "The model is valid. No errors found.", ErrorCategory.Information, null);
                else foreach (ValidationError ve in result)
                    {
                        // Only Warning maps to a warning entry; any other severity is shown as an
                        // error. Each entry points at the error's first target, or at nothing if
                        // the error has no targets.
                        ErrorCategory ec = ErrorCategory.Error;
                        if (ve.Severity == ValidationErrorSerevity.Warning)
                            ec = ErrorCategory.Warning;
                        Services.GetErrorListService().AddModelEntry(ContextModel, ve.Message, ec, ve.Targets.Count > 0 ? ve.Targets[0] : null);
                    }
            }
        }

        public override void UpdateStatus()
        {
            base.UpdateStatus();

            // Child statuses are set first because the class loop below reads each property's
            // IsValid.
            foreach (IValidable validable in ValidableObjects)
                validable.Validator.UpdateStatus();

            List<Class> list = ValidableObjects.OfType<Class>().ToList();
            foreach (BaseClass asc in list)
            {
                // A class stays valid only if its own status was valid and none of its properties
                // is invalid. One invalid property marks the class invalid.
                asc.SetIsValid(asc.IsValid &&
                    asc.Properties.Count(p => !p.IsValid) == 0);
            }
        }

        protected virtual List<IValidable> GetAllValidableObjects()
        {
            // Properties of classes and complex types are listed one by one because each carries
            // its own validator and status.
            List<IValidable> objects = new List<IValidable>();
            foreach (Class asc in model.Classes)
            {
                foreach (IValidable prop in asc.Properties)
                    objects.Add(prop);
                objects.Add(asc);
            }

            foreach (ComplexType ct in model.ComplexTypes)
            {
                foreach (IValidable prop in ct.Properties)
                    objects.Add(prop);
                objects.Add(ct);
            }

            foreach (EnumType item in model.EnumTypes)
                objects.Add(item);

            foreach (IValidable assoc in model.Associations)
                objects.Add(assoc);

            foreach (IValidable method in model.Methods)
                objects.Add(method);

            return objects;
        }

        protected List<IValidable> ValidableObjects
        {
            get
            {
                // Built on first use if read before any Clear.
                if (validableObjects == null)
                    validableObjects = GetAllValidableObjects();
                return validableObjects;
            }
        }

        /// <summary>
        /// Every Add method creates its error through here, so a subclass override changes the type
        /// of all recorded errors.
        /// </summary>
        protected virtual ValidationError CreateError()
        {
            return new ValidationError();
        }

        private void AddItem(IValidable target, string message, ValidationErrorSerevity severity)
        {
            ValidationError error = CreateError();
            error.Message = message;
            error.Severity = severity;
            error.Targets.Add(target);

            // If the target's validator is this validator, its Result is this same result list,
            // and adding the error there as well would record it twice.
            if (target.Validator != this)
                target.Validator.Result.Add(error);

            result.Add(error);
        }

        protected void AddError(IValidable target, string message)
        {
            AddItem(target, message, ValidationErrorSerevity.Error);
        }

        protected void AddWarning(IValidable target, string message)
        {
            AddItem(target, message, ValidationErrorSerevity.Warning);
        }

        /// <summary>
        /// One error is shared by all failed objects. Every target is listed on it, the same
        /// instance goes into each target validator's result, and this result gets it once. An
        /// empty list yields an error with no targets.
        /// </summary>
        protected void AddBulkError(List<IValidable> failedObjects, string message)
        {
            ValidationError error = CreateError();
            error.Message = message;
            error.Severity = ValidationErrorSerevity.Error;
            foreach (IValidable target in failedObjects)
            {
                error.Targets.Add(target);
                if (target.Validator != this)
                    target.Validator.Result.Add(error);
            }
            result.Add(error);
        }

        protected void LanguageSpecificChecks()
        {
            try
            {
                // A valid VB template takes precedence. If valid templates for both languages
                // exist, only the VB checks run; if neither exists, no checks run. IsValid is
                // tested first, so TemplateObject is read only for valid templates.
                if (ContextModel.Settings.Templates.FirstOrDefault(t => t.IsValid && t.TemplateObject.Language == ModelLanguage.VB) != null)
                {
                    CheckCaseErrorsForVB();
                    CheckNamingWarnings(ModelLanguage.VB);
                }
                else if (ContextModel.Settings.Templates.FirstOrDefault(t => t.IsValid && t.TemplateObject.Language == ModelLanguage.CS) != null)
                {
                    CheckNamingWarnings(ModelLanguage.CS);
                }
            }
            catch (EDApplicationException ex)
            {
                // An application exception raised during these checks becomes one model-level
                // error instead of ending validation.
                AddError(ContextModel, ex.Message);
            }
        }

        /// <summary>
        /// Names are compared after ToLower. Each clash is reported from both sides. For example,
        /// properties 'Name' and 'NAME' in one class give two errors on that class, one per name,
        /// because the inner break stops only the search for the current outer item.
        /// </summary>
        protected void CheckCaseErrorsForVB()
        {
            foreach (Class cls in model.Classes)
            {
                foreach (Property prop in cls.Properties)
                {
                    foreach (Property prp in cls.Properties)
                    {
                        if (!ReferenceEquals(prop, prp) &&
                            prop.Name.ToLower() == prp.Name.ToLower())
                        {
                            AddError(cls, string.Format(
                                "The property '{0}' differs only in case from an " +
                                "existing property, and is not compatible with the current language option.",
                                prop.Name));

                            break;
                        }
                    }
                }

                // A class name clash is reported on the other class, with the message naming the
                // current one, so a pair of classes produces an error on each.
                foreach (Class cl in model.Classes)
                {
                    if (!ReferenceEquals(cls, cl) &&
                        cls.Name.ToLower() == cl.Name.ToLower())
                    {
                        AddError(cl, string.Format("The EntityType '{0}.{1}' differs only in case from " +
                            "an existing EntityType, and is not compatible with the current language option.",
                            model.Name, cls.Name));

                        break;
                    }
                }

                // A class and a complex type whose names differ only in case are reported here on
                // the complex type, and again on the class in the complex type loop below.
                foreach (ComplexType ct in model.ComplexTypes)
                {
                    if (!ReferenceEquals(cls, ct) && cls.Name.ToLower() == ct.Name.ToLower())
                    {
                        AddError(ct, string.Format("The EntityType '{0}.{1}' differs only in case from " +
                            "an existing EntityType, and is not compatible with the current language option.",
                            model.Name, cls.Name));

                        break;
                    }
                }
            }
            
            foreach (ComplexType cType in model.ComplexTypes)
            {
                foreach (Property prop in cType.Properties)
                {
                    foreach (Property prp in cType.Properties)
                    {
                        if (!ReferenceEquals(prop, prp) &&
                            prop.Name.ToLower() == prp.Name.ToLower())
                        {
                            AddError(cType, string.Format(
                                "The property '{0}' differs only in case from an " +
                                "existing property, and is not compatible with the current language option.",
                                prop.Name));

                            break;
                        }
                    }

                }

                foreach (Class cl in model.Classes)
                {
                    if (!ReferenceEquals(cType, cl) &&
                        cType.Name.ToLower() == cl.Name.ToLower())
                    {
                        AddError(cl, string.Format("The EntityType '{0}.{1}' differs only in case from " +
                            "an existing EntityType, and is not compatible with the current language option.",
                            model.Name, cType.Name));

                        break;
                    }
                }

                foreach (ComplexType ct in model.ComplexTypes)
                {
                    if (!ReferenceEquals(cType, ct) && cType.Name.ToLower() == ct.Name.ToLower())
                    {
                        AddError(ct, string.Format("The EntityType '{0}.{1}' differs only in case from " +
                            "an existing EntityType, and is not compatible with the current language option.",
                            model.Name, cType.Name));

                        break;
                    }
                }
            }

            // Only parameters within one method are compared here; method names are not checked
            // for case clashes.
            foreach (Method meth in model.Methods)
            {
                foreach (MethodParameter prop in meth.Parameters)
                {
                    foreach (MethodParameter prp in meth.Parameters)
                    {
                        if (!ReferenceEquals(prop, prp) &&
                            prop.Name.ToLower() == prp.Name.ToLower())
                        {
                            AddError(meth, string.Format(
                                "The parameter '{0}' in method '{1}' differs only in case from an " +
                                "existing parameter, and is not compatible with the current language option.",
                                prop.Name, meth.Name));

                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Property warnings are attached to the owning class or complex type, not to the property,
        /// so their error list entry points at the type.
        /// </summary>
        protected virtual void CheckNamingWarnings(ModelLanguage lang)
        {
            foreach (Class cls in model.Classes)
            {
                if (!CheckIdentifier(cls.Name, lang))
                    AddWarning(cls, string.Format(IncompatibleIdentifierMessage,
                        "class", cls.Name));
                foreach (Property prop in cls.Properties)
                {
                    if (!CheckIdentifier(prop.Name, lang))
                        AddWarning(cls, string.Format(IncompatibleIdentifierMessage,
                            "property", prop.Name));
                }
            }

            foreach (ComplexType cls in model.ComplexTypes)
            {
                if (!CheckIdentifier(cls.Name, lang))
                    AddWarning(cls, string.Format(IncompatibleIdentifierMessage,
                        "complex type", cls.Name));
                foreach (Property prop in cls.Properties)
                {
                    if (!CheckIdentifier(prop.Name, lang))
                        AddWarning(cls, string.Format(IncompatibleIdentifierMessage,
                            "property", prop.Name));
                }
            }

            foreach (Method meth in model.Methods)
            {
                if (!CheckIdentifier(meth.Name, lang))
                    AddWarning(meth, string.Format(IncompatibleIdentifierMessage,
                        "method", meth.Name));
            }
        }

        /// <summary>
        /// IsUsed decides which complex types are reported, and each unused one gets its own
        /// warning.
        /// </summary>
        protected virtual void CheckWarnings()
        {
            foreach (ComplexType complex in model.ComplexTypes.Where(
                t => !t.IsUsed))
            {
                AddWarning(complex, string.Format(
                    "The complex type '{0}' is not used by any object within the model.",
                    complex.Name));
            }
        }

        #region Protected Methods

        /// <summary>
        /// Each message becomes a separate error on the same target.
        /// </summary>
        protected void AddErrorList(IValidable target, List<string> messages)
        {
            foreach (string message in messages)
                AddError(target, message);
        }

        protected void AddWarningList(IValidable target, List<string> messages)
        {
            foreach (string message in messages)
                AddWarning(target, message);
        }

        /// <summary>
        /// An identifier passes only when GetEscapedString returns it unchanged for the given
        /// language. Any change made by escaping marks it incompatible.
        /// </summary>
        protected bool CheckIdentifier(string identifier, ModelLanguage lang)
        {
            string escaped = ModelUtils.GetEscapedString(identifier, lang);
            return identifier == escaped;
        }
        #endregion

        #region Public Properties
        public bool UseErrorList
        {
            get { return useErrorList; }
            set { useErrorList = value; }
        }

        /// <summary>
        /// When true, OutputErrors empties the error list before writing; when false, this
        /// validator's entries are added to the existing ones.
        /// </summary>
        public bool ClearErrorList { get; set; }

        protected ContextModel ContextModel
        {
            get { return model; }
        }

        /// <summary>
        /// The connected vendor's server info is used when there is a vendor; otherwise the
        /// model-first settings supply the target server.
        /// </summary>
        public ServerInfoBase TargetServer
        {
            get
            {
                if (Services.GetVendor(ContextModel) != null)
                    return Services.GetVendor(ContextModel).ServerInfo;

                return ContextModel.Settings.ModelFirstSettings.TargetServerInfo.TargetServer;
            }
        }
        #endregion
    }
}
