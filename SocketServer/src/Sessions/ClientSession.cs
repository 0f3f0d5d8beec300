/*
 * Pairs a client's connection info with its socket hash; the label stays null until set.
 */
namespace Sessions
{
	internal class ClientSession 
	{
		public ConnectionInfo connection;
		public string socketHash, label;
		public ClientSession(ConnectionInfo objCI, string strSocketHash) {
			connection = objCI;
			socketHash = strSocketHash;
		}
	}
}
