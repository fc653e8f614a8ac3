/*
 * Menu entry with a visibility flag and optional permission string.
 */
namespace TELTATRO.Common.Navigation
{
    public interface IMenuItem
    {
        bool Display { get; set; }
        string? Permission { get; set; }
    }
}
