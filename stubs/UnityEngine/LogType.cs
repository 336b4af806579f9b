// Stand-in for Unity's LogType: the kind of a log message.
namespace UnityEngine
{
	/// <summary>The kind of a log message given to log callbacks.</summary>
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}
