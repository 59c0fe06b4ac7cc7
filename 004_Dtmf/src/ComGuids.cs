/*
 * Holds the GUID string that binds the native audio interface declaration.
 */
namespace Dtmf
{
internal static class ComGuids
	{
		internal const string IID_IAudioControlInterface = "656CA230-468B-48f8-B10C-7C99DF160B17";
	}
}
