// Stand-in for SQLitePCLRaw.batteries_green (the SQLite bundle of the EF Core 2 line, not served here),
// written from its callers: the EF Core plug-in's query executor (EntityModelExecutor) compiles a
// query against a SQLite model with this assembly among the references it requires in the EF Core
// folder; the compiled code calls none of its members (the served SQLitePCLRaw 2 bundle,
// SQLitePCLRaw.batteries_v2, initializes SQLite), so the stand-in holds none.
