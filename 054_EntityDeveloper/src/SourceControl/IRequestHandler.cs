/*
 * Declares two checks, each taking an array of file names and returning a bool.
 */
namespace EntityDeveloper.SourceControl
{
    public interface IRequestHandler
    {
        bool CanSave(string[] files);

        bool CanModify(string[] files);
    }
}
