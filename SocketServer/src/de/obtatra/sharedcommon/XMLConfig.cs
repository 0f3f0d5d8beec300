namespace de.obtatra.sharedcommon
{
	/// <summary>
	/// The registry branch under HKLM\Software that the programs of GroupChat Server share.
	/// </summary>
	public class XMLConfig
	{
		public string getRegBranch()
		{
			return ConstManager.gcAdminRegCustomerKey;
		}
	}
}
