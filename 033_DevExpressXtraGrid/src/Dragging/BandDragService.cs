/*
 * Adds a drop target to drag position info so that equality also checks it: band positions carry a
 * destination band collection and banded column positions carry a band, each compared by reference
 * after the base comparison.
 */
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Dragging {
	#region BandPositionInfo
	public class BandPositionInfo : PositionInfo {
		protected GridBandCollection fDestinationCollection;
		public BandPositionInfo() {
			fDestinationCollection = null;
		}
		public override bool IsEquals(PositionInfo pi) {
			BandPositionInfo bpi = pi as BandPositionInfo;
			// A plain PositionInfo or other subtype never equals a band position, even when the
			// base fields match.
			if(!base.IsEquals(pi) || bpi == null) return false;
			return (object)DestinationCollection == (object)bpi.DestinationCollection;
		}
		public GridBandCollection DestinationCollection {
			get { return fDestinationCollection; }
		}
		/// <summary>
		/// Internal setter lets drag code fill the target while the public property stays
		/// read-only.
		/// </summary>
		internal void SetDestinationCollectionCore(GridBandCollection newValue) { fDestinationCollection = newValue; }
	}
	#endregion
	#region BandedColumnPositionInfo
	public class BandedColumnPositionInfo : ColumnPositionInfo {
		protected GridBand fBand;
		public BandedColumnPositionInfo() {
			fBand = null;
		}
		public override bool IsEquals(PositionInfo pi) {
			BandedColumnPositionInfo bpi = pi as BandedColumnPositionInfo;
			if(!base.IsEquals(pi) || bpi == null) return false;
			// Two positions with null bands count as equal.
			return (object)Band == (object)bpi.Band;
		}
		public GridBand Band { get { return fBand; } }
		internal void SetBandCore(GridBand newValue) { fBand = newValue; }
	}
	#endregion
}
