/*
 * Three startup choices whose explicit values 0 to 2 stay fixed even if the members are reordered.
 */
using EntityDeveloper.NetShell;

namespace EntityDeveloper.StartPage
{
    internal enum StartupAction
    {
        ShowStartupPage = 0,
        LoadLastModel = 1,
        ShowEmptyEnvironment = 2,
    };
}
