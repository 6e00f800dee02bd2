/*
 * Splits one parsed SELECT into separate single-table SELECTs, one per metadata object, so each
 * object can be fetched on its own. A single visitor walk copies each column that is qualified by
 * one of the objects' names into that object's select, once per name. Each comparison of such a
 * column with a constant is OR-ed into the object's WHERE clause as a row prefilter. A comparison
 * under a NOT or an OR, or one against a non-constant, drops the prefilter for the rest of the
 * walk. After the walk, each select is paired with the field descriptions of its columns.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Data.Salesforce {
  internal static class SelectFieldCollector {
    /// <summary>
    /// The walk and BuildResults both run inside the using block. BuildResults has to finish before
    /// disposal, because Dispose nulls the maps it reads.
    /// </summary>
    internal static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Devart.Data.Expressions.SqlSelect, FieldInfoCollection>> CollectSelectFields(IMetadataSource metadata, Devart.Data.Expressions.SqlSelect select, System.Collections.Generic.List<IObjectInfo> objects) {
      using (SelectFieldCollector.ColumnCollectingVisitor visitor = new SelectFieldCollector.ColumnCollectingVisitor(metadata, objects)) {
        visitor.Visit(select);
        return visitor.BuildResults();
      }
    }

    /// <summary>
    /// selectsByTable finds an object's select from a column reference through the upper-cased
    /// object name. objectsBySelect maps back to the metadata that types the result fields.
    /// </summary>
    private sealed class ColumnCollectingVisitor: Devart.Data.Expressions.SqlBlankVisitor, System.IDisposable {
      /// <summary>
      /// Null until VisitSelect or VisitUnion assigns it. The other visit methods read it, so they
      /// rely on running inside one of those two.
      /// </summary>
      private SelectFieldCollector.ColumnCollectingVisitor.VisitState state;
      private IMetadataSource metadata;
      private System.Collections.Generic.Dictionary<string, Devart.Data.Expressions.SqlSelect> selectsByTable;
      private System.Collections.Generic.Dictionary<Devart.Data.Expressions.SqlSelect, IObjectInfo> objectsBySelect;
      /// <summary>
      /// Holds the upper-cased names already copied into each select, so a column referenced
      /// several times is added once. Example: A.Name and a.NAME both become key NAME in A's
      /// select.
      /// </summary>
      private System.Collections.Generic.Dictionary<Devart.Data.Expressions.SqlSelect, System.Collections.Generic.HashSet<string>> columnsBySelect;
      /// <summary>
      /// Once a select is in this set, AddConstantFilter and ClearFilter skip it, so later
      /// comparisons can't put a WHERE back.
      /// </summary>
      private System.Collections.Generic.HashSet<Devart.Data.Expressions.SqlSelect> unfilteredSelects;
      internal ColumnCollectingVisitor(IMetadataSource metadata, System.Collections.Generic.List<IObjectInfo> objects) {
        this.metadata = metadata;
        this.unfilteredSelects = new System.Collections.Generic.HashSet<Devart.Data.Expressions.SqlSelect>();
        this.selectsByTable = new System.Collections.Generic.Dictionary<string, Devart.Data.Expressions.SqlSelect>(objects.Count);
        this.objectsBySelect = new System.Collections.Generic.Dictionary<Devart.Data.Expressions.SqlSelect, IObjectInfo>(objects.Count);
        this.columnsBySelect = new System.Collections.Generic.Dictionary<Devart.Data.Expressions.SqlSelect, System.Collections.Generic.HashSet<string>>();
        this.CreateSelects(objects);
      }
      public override void Dispose() {
        this.metadata = null;
        this.selectsByTable = null;
        this.objectsBySelect = null;
        this.columnsBySelect = null;
        this.unfilteredSelects = null;
      }
      /// <summary>
      /// The using statement in CollectSelectFields calls this explicit implementation, which
      /// forwards to the public override.
      /// </summary>
      void System.IDisposable.Dispose() {
        ((Devart.Data.Expressions.SqlBlankVisitor)this).Dispose();
      }
      /// <summary>
      /// Builds one entry per object, in the order objectsBySelect enumerates them. Each field's
      /// type comes from the object's metadata, looked up by column name, and the output alias is
      /// the column's alias.
      /// </summary>
      internal System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Devart.Data.Expressions.SqlSelect, FieldInfoCollection>> BuildResults() {
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Devart.Data.Expressions.SqlSelect, FieldInfoCollection>> results = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Devart.Data.Expressions.SqlSelect, FieldInfoCollection>>(this.selectsByTable.Count);
        foreach (System.Collections.Generic.KeyValuePair<Devart.Data.Expressions.SqlSelect, IObjectInfo> pair in this.objectsBySelect) {
          FieldInfoCollection fields = new FieldInfoCollection();
          // An object whose columns were never referenced still keeps its select. Id is added to
          // it so the select fetches a column and has a matching field.
          if (pair.Key.HasColumns) {
            foreach (Devart.Data.Expressions.SqlColumn column in pair.Key.Columns) {
              column.OwnerAlias = null;
              IFieldInfo field = pair.Value.GetField(column.Name);
              fields.Add(column.Name, pair.Value.Name, column.Alias, field.DbType);
            }
          } else {
            Devart.Data.Expressions.SqlColumn idColumn = new Devart.Data.Expressions.SqlColumn();
            idColumn.Name = "Id";
            idColumn.TableName = pair.Value.Name;
            IFieldInfo idField = pair.Value.GetField(idColumn.Name);
            fields.Add(idColumn.Name, pair.Value.Name, idColumn.Alias, idField.DbType);
            pair.Key.AddColumn(idColumn);
          }
          results.Add(new System.Collections.Generic.KeyValuePair<Devart.Data.Expressions.SqlSelect, FieldInfoCollection>(pair.Key, fields));
        }
        return results;
      }
      /// <summary>
      /// Only qualified columns are routed. An unqualified column, or one whose table is outside
      /// the split, is skipped here but still passed to the base visit. A clone joins the object's
      /// select, so the source tree's node is not moved.
      /// </summary>
      protected override void VisitColumn(Devart.Data.Expressions.SqlColumn column) {
        if (!string.IsNullOrEmpty(column.TableName)) {
          Devart.Data.Expressions.SqlSelect select;
          if (this.selectsByTable.TryGetValue(column.TableName.ToUpper(), out select)) {
            System.Collections.Generic.HashSet<string> columns;
            if (!this.columnsBySelect.TryGetValue(select, out columns)) this.columnsBySelect[select] = columns = new System.Collections.Generic.HashSet<string>();
            string name = column.Name.ToUpper();
            if (columns.Add(name)) select.AddColumn((Devart.Data.Expressions.SqlColumn)column.Clone());
          }
        }
        base.VisitColumn(column);
      }
      /// <summary>
      /// A nested select starts with a fresh state, so a NOT or OR around a subquery doesn't count
      /// inside it. The outer state is put back afterwards.
      /// </summary>
      protected override void VisitSelect(Devart.Data.Expressions.SqlSelect select) {
        SelectFieldCollector.ColumnCollectingVisitor.VisitState saved = this.state;
        this.state = new SelectFieldCollector.ColumnCollectingVisitor.VisitState();
        base.VisitSelect(select);
        this.state = saved;
      }
      /// <summary>
      /// A union gets the same scoping: its branches start with zero depths and no join flag.
      /// </summary>
      protected override void VisitUnion(Devart.Data.Expressions.SqlUnion union) {
        SelectFieldCollector.ColumnCollectingVisitor.VisitState saved = this.state;
        this.state = new SelectFieldCollector.ColumnCollectingVisitor.VisitState();
        base.VisitUnion(union);
        this.state = saved;
      }
      /// <summary>
      /// Right then left, then the condition. InJoinCondition is set around an outer join's
      /// condition, where ClearFilter keeps clearing the object of a cross-object comparison.
      /// </summary>
      protected override void VisitJoin(Devart.Data.Expressions.SqlJoin join) {
        this.Visit(join.Right);
        this.Visit(join.Left);
        if (join.Condition != null) {
          this.state.InJoinCondition = join.JoinType != Devart.Data.Expressions.SqlJoinType.Inner;
          this.Visit(join.Condition);
          this.state.InJoinCondition = false;
        }
        base.VisitJoin(join);
      }
      /// <summary>
      /// NotDepth is raised only while the operand of the NOT is visited. Comparisons inside it
      /// therefore see a positive depth and drop their object's prefilter.
      /// </summary>
      protected override void VisitUnary(Devart.Data.Expressions.SqlUnary unary) {
        if (unary.Operation == Devart.Data.Expressions.UnaryOperation.Not) this.state.NotDepth++;
        base.VisitUnary(unary);
        if (unary.Operation == Devart.Data.Expressions.UnaryOperation.Not) this.state.NotDepth--;
      }
      /// <summary>
      /// Only the six ordering and equality comparisons are treated as filters. AND, OR, LIKE and
      /// others are visited for columns only; OrDepth counts enclosing ORs, under which, as under a
      /// NOT, AddConstantFilter drops the filter.
      /// </summary>
      protected override void VisitBinary(Devart.Data.Expressions.SqlBinary binary) {
        bool isComparison = false;
        Devart.Data.Expressions.BinaryOperation operation = binary.Operation;
        switch (operation) {
          case Devart.Data.Expressions.BinaryOperation.Equals:
          {
            isComparison = true;
            break;
          }
          case Devart.Data.Expressions.BinaryOperation.NotEquals:
          {
            isComparison = true;
            break;
          }
          case Devart.Data.Expressions.BinaryOperation.Great:
          {
            isComparison = true;
            break;
          }
          case Devart.Data.Expressions.BinaryOperation.Less:
          {
            isComparison = true;
            break;
          }
          case Devart.Data.Expressions.BinaryOperation.GreatEquals:
          {
            isComparison = true;
            break;
          }
          case Devart.Data.Expressions.BinaryOperation.LessEquals:
          {
            isComparison = true;
            break;
          }
        }
        // A comparison is classified before its children are visited, and OrDepth rises only
        // around the operands of an OR. Example: A.x = 1 AND A.y = 2 leaves A with the prefilter x
        // = 1 OR y = 2, a superset of what the AND keeps. A.x = 1 OR A.y = 2 raises OrDepth to 1
        // before both comparisons, so A is fetched unfiltered.
        if (isComparison) {
          // A column on either side against a constant adds to a prefilter; against any other
          // expression it goes to ClearFilter. When neither side is a column, nothing happens
          // here.
          if (binary.Left.Type == Devart.Data.Expressions.SqlExpressionType.Column) if (binary.Right.Type == Devart.Data.Expressions.SqlExpressionType.Constant) this.AddConstantFilter((Devart.Data.Expressions.SqlColumn)binary.Left, (Devart.Data.Expressions.SqlConstant)binary.Right, binary.Operation); else this.ClearFilter((Devart.Data.Expressions.SqlColumn)binary.Left, binary.Right, binary.Operation); else if (binary.Right.Type == Devart.Data.Expressions.SqlExpressionType.Column) if (binary.Left.Type == Devart.Data.Expressions.SqlExpressionType.Constant) this.AddConstantFilter((Devart.Data.Expressions.SqlColumn)binary.Right, (Devart.Data.Expressions.SqlConstant)binary.Left, binary.Operation); else this.ClearFilter((Devart.Data.Expressions.SqlColumn)binary.Right, binary.Left, binary.Operation);
        }
        if (operation == Devart.Data.Expressions.BinaryOperation.Or) this.state.OrDepth++;
        base.VisitBinary(binary);
        if (operation == Devart.Data.Expressions.BinaryOperation.Or) this.state.OrDepth--;
      }
      /// <summary>
      /// Each object gets an empty select over its own table. The key is upper-cased, so two
      /// objects whose names differ only in case make Dictionary.Add throw ArgumentException.
      /// </summary>
      private void CreateSelects(System.Collections.Generic.List<IObjectInfo> objects) {
        foreach (IObjectInfo objectInfo in objects) {
          Devart.Data.Expressions.SqlSelect select = new Devart.Data.Expressions.SqlSelect();
          Devart.Data.Expressions.SqlTable table = new Devart.Data.Expressions.SqlTable();
          table.Name = objectInfo.Name;
          select.From = table;
          this.selectsByTable.Add(objectInfo.Name.ToUpper(), select);
          this.objectsBySelect.Add(select, objectInfo);
        }
      }
      /// <summary>
      /// The comparison is rebuilt from fresh nodes instead of reusing the source ones. Several
      /// comparisons on one object are joined by OR, so the select keeps any row that at least one
      /// of them keeps.
      /// </summary>
      private void AddConstantFilter(Devart.Data.Expressions.SqlColumn column, Devart.Data.Expressions.SqlConstant constant, Devart.Data.Expressions.BinaryOperation operation) {
        if (!string.IsNullOrEmpty(column.TableName)) {
          Devart.Data.Expressions.SqlSelect select;
          // Under a NOT or an OR, the object's filter is removed for good, so that select returns all rows.
          if (this.selectsByTable.TryGetValue(column.TableName.ToUpper(), out select) && !this.unfilteredSelects.Contains(select)) if (this.state.NotDepth > 0 || this.state.OrDepth > 0) {
            if (this.unfilteredSelects.Add(select)) select.Where = null;
          } else {
            Devart.Data.Expressions.SqlColumn filterColumn = new Devart.Data.Expressions.SqlColumn();
            filterColumn.Name = column.Name;
            filterColumn.TableName = column.TableName;
            Devart.Data.Expressions.SqlConstant filterConstant = new Devart.Data.Expressions.SqlConstant();
            filterConstant.Value = constant.Value;
            filterConstant.ValueType = constant.ValueType;
            Devart.Data.Expressions.SqlBinary comparison = new Devart.Data.Expressions.SqlBinary();
            comparison.Operation = operation;
            comparison.Left = filterColumn;
            comparison.Right = filterConstant;
            if (select.Where != null) {
              Devart.Data.Expressions.SqlBinary combined = new Devart.Data.Expressions.SqlBinary();
              combined.Operation = Devart.Data.Expressions.BinaryOperation.Or;
              combined.Left = select.Where;
              combined.Right = comparison;
              select.Where = combined;
            } else select.Where = comparison;
          }
        }
      }
      /// <summary>
      /// Reached for a column compared with anything but a constant; NOT and OR depth play no part
      /// here. The prefilter is cleared for a parameter or function, an unqualified column, or a
      /// column of the same object. It is also cleared for any column inside an outer join's
      /// condition, and for an equality with a column of an object outside the split. A
      /// non-equality against such an outside column keeps the filter.
      /// </summary>
      private void ClearFilter(Devart.Data.Expressions.SqlColumn column, Devart.Data.Expressions.SqlExpression other, Devart.Data.Expressions.BinaryOperation operation) {
        if (!string.IsNullOrEmpty(column.TableName)) {
          Devart.Data.Expressions.SqlSelect select;
          if (this.selectsByTable.TryGetValue(column.TableName.ToUpper(), out select) && !this.unfilteredSelects.Contains(select)) {
            bool clear = true;
            Devart.Data.Expressions.SqlSelect otherSelect = null;
            if (other.Type == Devart.Data.Expressions.SqlExpressionType.Column) {
              // A comparison with another object of the split clears neither. In an outer join's
              // condition clear stays true: the column's object, the preserved one whose key the
              // join writes on the left, fetches all its rows.
              Devart.Data.Expressions.SqlColumn comparedColumn = (Devart.Data.Expressions.SqlColumn)other;
              if (!this.state.InJoinCondition && !string.IsNullOrEmpty(comparedColumn.TableName) && !string.Equals(column.TableName, comparedColumn.TableName, System.StringComparison.CurrentCultureIgnoreCase)) clear = !this.selectsByTable.TryGetValue(comparedColumn.TableName.ToUpper(), out otherSelect) && operation == Devart.Data.Expressions.BinaryOperation.Equals;
            }
            if (clear) {
              this.unfilteredSelects.Add(select);
              select.Where = null;
              if (otherSelect != null) {
                this.unfilteredSelects.Add(otherSelect);
                otherSelect.Where = null;
              }
            }
          }
        }
      }
      private sealed class VisitState {
        /// <summary>
        /// These are counters, not flags, so nested NOTs or ORs return to zero only when the
        /// outermost one is left.
        /// </summary>
        internal int NotDepth;
        internal int OrDepth;
        internal bool InJoinCondition;
        public VisitState() {
        }
      }
    }
  }
}
