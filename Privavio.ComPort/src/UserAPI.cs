/*
 * Holds the user32 library name for this partial class.
 */
namespace Privavio.ComPort
{
    internal sealed partial class UserAPI
    {

		internal const string User32 = "user32";

    }
}
