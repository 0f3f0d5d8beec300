/*
 * Request body for the addContactListRelation SOAP operation. XmlSerializer fills UserName1 and
 * UserName2 from namespace-qualified elements, and the service lowercases both before handing them
 * to the group chat client.
 */
using System.Xml.Serialization;

namespace de.obtatra.groupchat
{
	/// <summary>
	/// Summary description for AddContactListRelationRequest.
	/// </summary>
	[XmlType(Namespace="http://www.chatadmin.example/gcwebcontrol/AddContactListRelationRequestMessage.xsd")]
	public class AddContactListRelationRequest
	{
		
		/// <summary>
		/// Both names stay null when their element is missing. The service's ToLower call then
		/// throws, and its catch turns that into a failed response.
		/// </summary>
		private string strUserName1;
		private string strUserName2;
	
	
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public string UserName1
		{
			get
			{
				return this.strUserName1;
			}
			set
			{
				this.strUserName1 = value ;
			}
		}
		
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public string UserName2
		{
			get
			{
				return this.strUserName2;
			}
			set
			{
				this.strUserName2 = value;
			}
		}
	}
}
