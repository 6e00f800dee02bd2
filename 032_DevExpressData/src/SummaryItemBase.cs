/*
 * Prepares values for summary aggregation by turning each raw value into a decimal, and turns
 * results for TimeSpan columns back into a TimeSpan. The linked column info receives any
 * conversion error.
 */
namespace DevExpress.Data {
    using System;
    public class SummaryItemBase {
        DataColumnInfo columnInfo;
        object tag;
        public SummaryItemBase(DataColumnInfo columnInfo, object tag) {
            this.columnInfo = columnInfo;
            this.tag = tag;
        }
        public SummaryItemBase(DataColumnInfo columnInfo) : this(columnInfo, null) { }
        public SummaryItemBase() : this(null) { }
        /// <summary>
        /// Assigning the same reference returns early, so OnSummaryChanged runs only on a real
        /// change.
        /// </summary>
        public DataColumnInfo ColumnInfo { get { return columnInfo; } set {
                if((object)ColumnInfo == (object)value) return;
                columnInfo = value;
                OnSummaryChanged();
            } }
        /// <summary>
        /// With no tag, the item itself serves as its key.
        /// </summary>
        public object Key { get { return Tag == null ? this : Tag; } }
        public object Tag { get { return tag; } set { tag = value; } }
        public virtual bool RequireValueConvert { get { return true; } }
        public object ConvertValue(object val, out decimal numericVal){
            numericVal = 0;
            // Without conversion the value is passed through unchanged and numericVal stays 0.
            if(!RequireValueConvert) return val;
            try {
                if(val != null && val != DBNull.Value) {
                    IConvertible convertibleVal = val as IConvertible;
                    if(convertibleVal != null) numericVal = convertibleVal.ToDecimal(null);
                    else numericVal = ValueToDecimal(val);
                }
            }catch(Exception e) {
                // A failed conversion counts as 0, and the exception is kept on the column.
                numericVal = 0;
                ColumnInfo.SummaryError = e;
            }
            // The boxed decimal is returned, not the original value.
            return numericVal;
        }
        internal object ConvertBack(object result) {
            if(ColumnInfo == null) return result;
            try {
                // The result is read as ticks, so 600000000 becomes one minute.
                if(ColumnInfo.GetDataType().Equals(typeof(TimeSpan))) {
                    IConvertible toTimeSpanCvt = result as IConvertible;
                    if(toTimeSpanCvt != null) return new TimeSpan(toTimeSpanCvt.ToInt64(null));
                }
            }catch {}
            return result;
        }
        decimal ValueToDecimal(object val){
            // TimeSpan values become ticks, which ConvertBack reverses; other types give 0.
            if(val is TimeSpan) {
                return ((TimeSpan)val).Ticks;
            }
            return decimal.Zero;
        }
        protected virtual void OnSummaryChanged() { }
    }
}
