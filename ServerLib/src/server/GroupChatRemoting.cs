namespace de.obtatra.groupchat.server
{
	using System;
	using System.Collections;
	using System.Security.Permissions;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Channels.Tcp;

	public class GroupChatRemoting
	{
		TcpServerChannel chnRermoting;


		public GroupChatRemoting(Hashtable hshServiceSettings)
		{
			if ((string)hshServiceSettings[GroupChatConstants.RemotingEncryptionConstString] == GroupChatConstants.RemotingEncryptionStandardValues)
			{
				if (hshServiceSettings[GroupChatConstants.RemotingDotNetPasswordConstString] != null && (string)hshServiceSettings[GroupChatConstants.RemotingDotNetPasswordConstString] != "")
				{
					// security with encryption
					Hashtable props = new Hashtable ();
					props[GroupChatConstants.HashTableChannelNameString] = (string)hshServiceSettings[GroupChatConstants.RemotingPortConstString];
					props[GroupChatConstants.HashTableChannelSecrectKeyString] = (string)hshServiceSettings[GroupChatConstants.RemotingDotNetPasswordConstString];

					chnRermoting = new TcpServerChannel(props, new BinaryServerFormatterSinkProvider());
					ChannelServices.RegisterChannel(chnRermoting);
				}
				else
				{
					// security without encryption
					chnRermoting = new TcpServerChannel(Convert.ToInt32((string)hshServiceSettings[GroupChatConstants.RemotingPortConstString]));
					ChannelServices.RegisterChannel(chnRermoting);
				}
			
				// register service on interface RemoteObject
				RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteObject), GroupChatConstants.RemotingURIConstString, WellKnownObjectMode.Singleton);
			}	
		}

		public void stopRemoting()
		{
			ChannelServices.UnregisterChannel(chnRermoting);
		}
	
	}

	
}
