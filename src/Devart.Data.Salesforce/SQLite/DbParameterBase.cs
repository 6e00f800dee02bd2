// Own code: the parameter base of the internal SQLite classes (SQLiteParameter), over the providers' parameter
// base, with the members SQLiteParameter calls: the value converted to its type (kept until the value changes),
// precision and scale.
namespace Devart.Data.SQLite
{
	internal abstract class DbParameterBase : Devart.Common.DbParameterBase
	{
		private byte precision;
		private byte scale;

		protected object CoercedValue { get; set; }

		public override object Value
		{
			get { return base.Value; }
			set
			{
				base.Value = value;
				CoercedValue = null;
			}
		}

		public byte GetPrecision() { return precision; }
		public void SetPrecision(byte value) { precision = value; }
		public byte GetScale() { return scale; }
		public void SetScale(byte value) { scale = value; }
	}
}
