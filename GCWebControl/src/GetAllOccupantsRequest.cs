/*
 * Empty request body for getAllOccupants. It has no members, so the operation takes no input, and
 * the parameterless constructor lets XmlSerializer create it.
 */
using System.Xml.Serialization;

namespace de.obtatra.groupchat
{
	/// <summary>
	/// Summary description for getAllOccupantsRequest.
	/// </summary>
	[XmlType(Namespace="http://www.chatadmin.example/gcwebcontrol/GetAllOccupantsRequestMessage.xsd")]
	public class GetAllOccupantsRequest
	{
		public GetAllOccupantsRequest()
		{
		}
	}
}
