/*
 * Declares an empty internal class with no members or behavior.
 */
namespace TELTATRO.Common;
internal class AboutMe {
}
