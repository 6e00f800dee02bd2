/*
 * Declares a bool-returning delegate and small interfaces for ORM usage details, access to a
 * ContextModel, validation, named code elements, referential constraints, keyed items, model views
 * and the containers passed to them, object views and diagram shape colours.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EntityDeveloper
{
    public delegate bool BoolMethodInvoker();

    public interface IOrmUsageInfo
    {
        Guid OrmId { get; }
        string OrmSuffix { get; }
        int LaysenseStatus { get; }
    }

    public interface IModelAccessor
    {
        ContextModel Model { get; }
    }

    /// <summary>
    /// Extends IModelAccessor, so every implementer also exposes Model alongside its Validator.
    /// </summary>
    public interface IValidable : IModelAccessor
    {
        Validator Validator { get; }
        void SetIsValid(bool value);
    }

    public interface ICodeElement
    {
        string Namespace { get; set; }
        string Name { get; set; }
    }

    public interface IReferentialConstraintNode
    {
        string Name { get; }
        /// <summary>
        /// This is non-generic, so the element type is not fixed here and consumers must cast each
        /// item.
        /// </summary>
        IEnumerable PropertyRefs { get; }
    }

    public interface IReferentialConstraint
    {
        IReferentialConstraintNode Child { get; }
        IReferentialConstraintNode Parent { get; }
        bool Enabled { get; }
    }

    public interface IKeyContainer<TKey>
    {
        TKey Key { get; }
    }

    public interface IModelView
    {
        ContextModel Model { get; }
        void Initialize(IModelContainer container);
        void Uninitialize(IModelContainer container);
    }

    public interface IModelContainer
    {
        void Initialize(ContextModel contextModel);
        ContextModel Model { get; }
    }

    public interface IObjectView
    {
        string ObjectName { get; }
        string ObjectType { get; }
    }

    public interface IDiagramShapeRepresentation
    {
        System.Drawing.Color ShapeColor { get; set; }
        /// <summary>
        /// Read-only, unlike ShapeColor, which can also be set.
        /// </summary>
        System.Drawing.Color DefaultShapeColor { get; }
    }
}
