/*
 * Finds a MAC address for this machine by resolving the host name to its first IP address and
 * asking the Windows IP helper library's SendARP for the hardware address behind it. getMac is the
 * only caller of SendARP, and it formats the six returned bytes as twelve hex digits.
 */
namespace de.obtatra.groupchat
{
	using System;
	using System.Net;
	using System.Runtime.InteropServices;
	using de.obtatra.groupchat.server;

	public class NicInfo
	{
		///<summary>
		/// Sends an ARP request to the target machine, resolving an IP Address into
		/// the corresponding MAC address (actually, it fills a byte array with
		/// the MAC address bytes).
		///</summary>
		///<remarks>
		/// WARNING : will only work for addresses part of the LAN!!!!
		///</remarks>
		///<param name="DestIP">Destination IP Address</param>
		///<param name="SrcIP">Source IP address (optional)</param>
		///<param name="pMacAddr">A byte array that will be filled with the target computer's MAC address</param>
		///<param name="PhyAddrLen">The length of the addr (6 bytes)</param>
		///<returns>A UInt32 of the Error Code - 0 is good</returns>
		[DllImport("iphlpapi.dll", ExactSpelling=true)]
		public static extern int SendARP (
			Int32 DestIP,
			Int32 SrcIP,
			[Out] byte[] pMacAddr,
			ref Int32 PhyAddrLen);




		public NicInfo()
		{
			
		}

		/// <summary>
		/// returns the MAC-Addres of the request host (local host XP, W2K)
		/// </summary>
		public string getMac()
		{
			// Get host name of this computer
			string strHostName = Dns.GetHostName();
			// get the IPAdress
			IPHostEntry ipHostEntry = Dns.GetHostByName(strHostName);
			// Only the first address the resolver lists is used; an empty list throws here,
			// outside the try.
			string sRemoteIpaddr = ipHostEntry.AddressList[0].ToString();
			// convert Ip-Address
			IPAddress remoteIpAddr;
			try
			{
				remoteIpAddr = IPAddress.Parse(sRemoteIpaddr);
			}
			catch (Exception)
			{
				// An unparsable address ends the lookup with the notSpecified keyword instead of a
				// MAC string.
				return GroupChatConstants.notSpecified;
			}

			// the MAC address
			byte [] mac = new byte [6];
			// Passed by reference: SendARP reads it as the buffer size and may write back the
			// length it filled.
			int iMacAddrLen = mac.Length;
			int Result = SendARP ((Int32)remoteIpAddr.Address, 0, mac, ref iMacAddrLen);
			// BitConverter gives two hex digits per byte joined by dashes, e.g. 00-1A-2B-3C-4D-5E,
			// which becomes 001A2B3C4D5E once the separator is removed.
			string sMac = System.BitConverter.ToString(mac, 0, 6);
			// replace "-" from string
			// remove "-" and return
			return sMac.Replace(GroupChatConstants.nicWrapSign,"");
		}
	}
}
