namespace Sessions
{
	/// <summary>
	/// The connection of a client session; ClientSession only holds it.
	/// </summary>
	public class ConnectionInfo
	{
	}
}
