using System.Runtime.CompilerServices;

// The LINQPad driver groups the explorer's classes into tables and views (LinqClass.IsView).
[assembly: InternalsVisibleTo("EntityDeveloper.LinqPad")]
