/*
 * Assigns integer image indices for commands from two private base values. File images start at
 * 1100 and miscellaneous images at 1200, and each index is its base plus a fixed offset.
 */
namespace EntityDeveloper.NetShell
{
	internal static class EdImages
	{
		/// <summary>
		/// The file offsets run from 0 to 10, so this block covers 1100 to 1110; UpdateToDatabase,
		/// for example, is 1100 + 9 = 1109. The base is private, so callers see only the resulting
		/// indices, and moving it shifts every index in the block.
		/// </summary>
		private const int FileImageBarIndex = 1100;
		public const int NewModel = FileImageBarIndex + 0;
		public const int UpdateFromDatabase = FileImageBarIndex + 1;
		public const int OpenModel = FileImageBarIndex + 2;
		public const int CloseModel = FileImageBarIndex + 3;
		public const int SaveModel = FileImageBarIndex + 4;
		public const int SaveModelAs = FileImageBarIndex + 5;
        public const int PageSetup = FileImageBarIndex + 6;
        public const int Print = FileImageBarIndex + 7;
        public const int SaveAll = FileImageBarIndex + 8;
        public const int UpdateToDatabase = FileImageBarIndex + 9;
        public const int GenerateDatabase = FileImageBarIndex + 10;

		/// <summary>
		/// No constant in this class takes offsets 19–21 or 27–43. For example, AddDiagram is 1200
		/// + 22 = 1222 and OpenFile is 1200 + 45 = 1245.
		/// </summary>
		private const int MiscImageBarIndex = 1200;
		public const int DatabaseExplorer = MiscImageBarIndex + 0;
		public const int ModelExplorer = MiscImageBarIndex + 1;
		public const int AddClass = MiscImageBarIndex + 2;
		public const int AddAssociation = MiscImageBarIndex + 3;
		public const int AddInheritance = MiscImageBarIndex + 4;
		public const int ModelSettings = MiscImageBarIndex + 5;
        public const int DiagramLayout = MiscImageBarIndex + 6;
        public const int AddComplexType = MiscImageBarIndex + 7;
        public const int AddMethod = MiscImageBarIndex + 8;
        public const int RunQuery = MiscImageBarIndex + 9;
        public const int NewQuery = MiscImageBarIndex + 10;
        public const int ZoomToFit = MiscImageBarIndex + 11;
        public const int ActualZoom = MiscImageBarIndex + 12;
        public const int ZoomIn = MiscImageBarIndex + 13;
        public const int ZoomOut = MiscImageBarIndex + 14;
        public const int DiagramOverview = MiscImageBarIndex + 15;
        public const int ShowPrintMarkup = MiscImageBarIndex + 16;
        public const int Validate = MiscImageBarIndex + 17;
        public const int FindInModel = MiscImageBarIndex + 18;

        public const int AddDiagram = MiscImageBarIndex + 22;
        public const int AddTemplate = MiscImageBarIndex + 23;

        public const int AddEnumType = MiscImageBarIndex + 24;

        public const int AddNote = MiscImageBarIndex + 25;
        public const int AddStamp = MiscImageBarIndex + 26;

        public const int Generate = MiscImageBarIndex + 44;
        public const int OpenFile = MiscImageBarIndex + 45;
	}
}
