/*
 * Checks that NicInfo.getMac returns the address of one of this host's network interfaces, read
 * from /sys/class/net in upper case without colons.
 */
using System.IO;
using System.Linq;
using de.obtatra.groupchat;
using Xunit;

namespace GroupChat.Tests
{
	public class NicInfoTests
	{
		[Fact]
		public void GetMacReturnsAnInterfaceAddressOfThisHost()
		{
			string[] macs = Directory.GetDirectories("/sys/class/net")
				.Select(d => File.ReadAllText(Path.Combine(d, "address")).Trim().Replace(":", "").ToUpper()).ToArray();
			Assert.Contains(new NicInfo().getMac(), macs);
		}
	}
}
