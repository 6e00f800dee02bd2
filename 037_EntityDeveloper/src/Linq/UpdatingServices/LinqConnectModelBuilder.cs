/*
 * Extends the LINQ model builder so that, after an update ends, pure join classes can be folded
 * into many-to-many associations. DetectManyToManyAssociations looks for classes that are the
 * child side of exactly two one-to-many associations and the parent side of none. Such a class is
 * replaced only if its properties match the key properties of its two relations, and only if no
 * many-to-many association already links the two parent classes. The new association keeps the
 * join class source as its join table. The peer class, its two associations and their journal
 * entries are then removed. GetManyToManyAssociations finds existing many-to-many associations for
 * a table by that join table name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityDeveloper.Common;
using EntityDeveloper.Linq;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.CodeGeneration;
using EntityDeveloper.Orm.Linq.Common;

namespace EntityDeveloper.Linq.UpdatingServices
{
    public class LinqConnectModelBuilder : LinqModelBuilder
    {
        public LinqConnectModelBuilder(ContextModel model)
            : base(model)
        {
        }

        protected override void InternalEndUpdate()
        {
            // Detection runs after the base end-update, over the associations as they stand at
            // that point.
            base.InternalEndUpdate();

            if (Model.Settings.DetectManyToManyAssociations)
                DetectManyToManyAssociations();
        }

        protected override List<Association> GetManyToManyAssociations(DbTable table)
        {
            string className = GetLinqClassSource(table.Schema.Name, table.Name);
            bool isCaseSensitive = TargetServer.CaseSensitive;
            // The third argument of string.Compare is ignoreCase, so on a case-insensitive server
            // "Orders" matches "ORDERS".
            return Model.Associations.OfType<LinqConnectAssociation>().Where(a => a.Cardinality == LinqCardinality.ManyToMany && string.Compare(a.JoinTable, className, !isCaseSensitive) == 0).OfType<Association>().ToList();
        }

        private void DetectManyToManyAssociations()
        {
            // Only the one-to-many associations in each child group are counted toward the two,
            // and the final filter drops any class that is the parent side of some association.
            var q = Model.Associations.OfType<LinqAssociation>().GroupBy(a => a.Child.RelationClass).Where(ag => ag.Count(a => a.Cardinality == LinqCardinality.OneToMany) == 2).Select(g => new
            {
                Class = g.Key,
                ParentRelations = g.ToList(),
                ChildRelations = Model.Associations.OfType<LinqAssociation>().Where(a => a.Parent.RelationClass == g.Key),
            }).Where(nt => nt.ChildRelations.Count() == 0);

            foreach (var item in q)
            {
                LinqRelationProperty rp1 = item.ParentRelations[0].Child;
                LinqRelationProperty rp2 = item.ParentRelations[1].Child;
                LinqClass class1 = (LinqClass)item.ParentRelations[0].Parent.RelationClass;
                LinqClass class2 = (LinqClass)item.ParentRelations[1].Parent.RelationClass;
                LinqClass peer = (LinqClass)item.Class;

                // For example, if each relation has one key property, the peer must have exactly
                // two properties, and each of them must belong to one of the relations.
                if (peer.Properties.Count != rp1.Properties.Count + rp2.Properties.Count)
                    continue;

                if (!peer.Properties.ToList().TrueForAll(p => rp1.Properties.Contains(p) || rp2.Properties.Contains(p)))
                    continue;
                
                if (!rp1.Properties.ToList().TrueForAll(p => peer.Properties.Contains(p)))
                    continue;
                if (!rp2.Properties.ToList().TrueForAll(p => peer.Properties.Contains(p)))
                    continue;
                
                IEnumerable<LinqAssociation> linqAssociations = Model.Associations.OfType<LinqAssociation>();
                // A many-to-many association between the two classes, in either direction, means
                // the pair is already linked, so this candidate is skipped.
                var exisitingAssocsBetween =
                    linqAssociations.Where(
                        a =>
                        (a.Parent.RelationClass == class1 && a.Child.RelationClass == class2 ||
                         a.Parent.RelationClass == class2 && a.Child.RelationClass == class1) &&
                        (a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.Many))
                        .ToList();
                if (exisitingAssocsBetween.Count > 0 || class1 == null || class2 == null)
                    continue;
                
                LinqConnectAssociation newAssociation = (LinqConnectAssociation)Model.CreateNewAssociation();

                // This source is the value that GetManyToManyAssociations compares against a
                // table's class source.
                newAssociation.JoinTable = ((LinqClass)item.Class).Source;
                newAssociation.Cardinality = LinqCardinality.ManyToMany;

                newAssociation.Parent.RelationClass = class1;
                newAssociation.Parent.Multiplicity = Multiplicity.Many;
                // Parent.Properties takes class1's side of the first relation, while LinkColumns
                // takes the source columns of the peer's own foreign key properties.
                foreach (var p in rp1.OppositeRelationProperty.Properties)
                    newAssociation.Parent.Properties.Add(p);
                foreach (LinqProperty p in rp1.Properties)
                    newAssociation.Parent.LinkColumns.Add(p.Source);

                newAssociation.Child.RelationClass = class2;
                newAssociation.Child.Multiplicity = Multiplicity.Many;
                foreach (var p in rp2.OppositeRelationProperty.Properties)
                    newAssociation.Child.Properties.Add(p);
                foreach (LinqProperty p in rp2.Properties)
                    newAssociation.Child.LinkColumns.Add(p.Source); 

                // The name is refreshed before the association is added, and the relation names
                // are set after it is in the model.
                newAssociation.RefreshNewName();
                Model.AddAssociation(newAssociation);
                SetDefaultRelationNames(newAssociation);

                Model.RemoveClass(peer);
                // Journal entries for each removed object are dropped, so no entry refers to
                // something no longer in the model.
                Journal.RemoveAll(mj => mj.Object == peer);
                Model.RemoveAssociation(rp1.Association);
                Journal.RemoveAll(mj => mj.Object == rp1.Association);
                Model.RemoveAssociation(rp2.Association);
                Journal.RemoveAll(mj => mj.Object == rp2.Association);				
            }
        }
    }
}
