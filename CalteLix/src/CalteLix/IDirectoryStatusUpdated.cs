/*
 * Implementers receive each status change through StatusUpdated as a CDirectoryStatus object.
 */
namespace CalteLix
{
    public interface IDirectoryStatusUpdated
    {
        void StatusUpdated(CDirectoryStatus DirectoryStatus);
    }
}
