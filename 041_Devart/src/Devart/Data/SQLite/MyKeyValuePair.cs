namespace Devart.Data.SQLite
{
	/// <summary>
	/// Mutable value type: setting Key or Value on a copy, such as one read from a collection,
	/// leaves the original unchanged.
	/// </summary>
	internal struct MyKeyValuePair<TKey, TValue>
	{
		private TKey key;

		private TValue value;

		public MyKeyValuePair(TKey key, TValue value)
		{
			this.key = key;
			this.value = value;
		}

		public TKey Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}

		public TValue Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}
	}
}
