// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    // The settings of a spin editor: the value range, whether it takes fractions, and the step.
    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        internal static readonly EditorClassInfo SpinEditInfo = new EditorClassInfo("SpinEdit", typeof(SpinEdit), typeof(RepositoryItemSpinEdit), typeof(BaseEditViewInfo), new BaseEditPainter(), true);
        decimal minValue, maxValue, increment = 1;
        bool isFloatValue = true;

        protected override EditorClassInfo EditorClassInfo { get { return SpinEditInfo; } }

        // With both bounds 0 the value is not limited.
        public decimal MinValue { get { return minValue; } set { minValue = value; OnPropertiesChanged(); } }
        public decimal MaxValue { get { return maxValue; } set { maxValue = value; OnPropertiesChanged(); } }
        public decimal Increment { get { return increment; } set { increment = value; } }
        public bool IsFloatValue { get { return isFloatValue; } set { isFloatValue = value; OnPropertiesChanged(); } }

        // The value brought into the range, rounded when fractions are not taken.
        public decimal CheckValue(decimal value)
        {
            if (!isFloatValue) value = Math.Round(value);
            if (minValue != 0 || maxValue != 0)
            {
                if (value < minValue) value = minValue;
                if (value > maxValue) value = maxValue;
            }
            return value;
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemSpinEdit source = item as RepositoryItemSpinEdit;
            if (source == null) return;
            minValue = source.minValue; maxValue = source.maxValue; increment = source.increment; isFloatValue = source.isFloatValue;
        }
    }
}
