/*
 * Tells the base Walker which child lists each schema model element has, so a traversal runs
 * depth-first from the context model through classes, associations, inheritances and methods down
 * to properties, columns and parameters.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace EntityDeveloper {
    public class SchemaModelWalker : Devart.ObjectModel.Walker {
        protected override List<System.Collections.IList> GetElementInfo(
            object element) {
            List<System.Collections.IList> result =
                new List<System.Collections.IList>();

            if (element is LinqContextModel) {
                LinqContextModel contextModel = (LinqContextModel) element;

                result.Add(contextModel.Classes);
                result.Add(contextModel.Associations);
                result.Add(contextModel.Inheritances);
                result.Add(contextModel.Methods);
                // Connection and project settings are single objects, so each is wrapped in a
                // one-item list; a null entry is skipped, because the traversal returns at once
                // for null elements.
                result.Add(new List<Connection>(new Connection[] {
                                                                     contextModel.
                        Connection
                                                                 }));
                result.Add(new List<ProjectSettings>(new ProjectSettings[] {
                                                                               contextModel
                                                                                   .
                            ProjectSettings
                                                                           }));
            } else if (element is LinqClass) {
                result.Add(((LinqClass)element).Properties);
            } else if (element is LinqAssociation) {
                LinqAssociation association = ((LinqAssociation)element);
                // An association's children are its child end and then its parent end, visited in
                // that order.
                result.Add(new List<RelationProperty>(new RelationProperty[] {
                                                                                 association
                                                                                     .
                            Child, association.Parent
                                                                             }));
            } else if (element is LinqMethod) {
                result.Add(((LinqMethod)element).Columns);
                result.Add(((LinqMethod)element).Parameters);
            } else if (element is RelationProperty)
                result.Add(((RelationProperty)element).Properties);
            return result;
        }
    }
}
