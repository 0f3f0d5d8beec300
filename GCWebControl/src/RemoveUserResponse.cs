/*
 * Reply for removeUser, with a Success flag and a ResponseMessage. The service returns (true,
 * empty string) when deletion completes, and (false, method name, lowercased user and exception
 * text) when it throws.
 */
using System.Xml.Serialization;

namespace de.obtatra.groupchat
{
	/// <summary>
	/// Summary description for RemoveUserResponse.
	/// </summary>
	[XmlType(Namespace="http://www.chatadmin.example/gcwebcontrol/RemoveUserResponseMessage.xsd")]
	public class RemoveUserResponse
	{
		private bool bolSuccess;
		private string strResponseMessage;
			
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public bool Success
		{
			get
			{
				return this.bolSuccess;
			}
			set
			{
				this.bolSuccess = value;
			}
		}
		
		[XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public string ResponseMessage
		{
			get
			{
				return this.strResponseMessage;
			}
			set
			{
				this.strResponseMessage = value;
			}
		}
		
		public RemoveUserResponse()
		{
		}
	
		/// <summary>
		/// The service builds every reply through this constructor, setting both fields together.
		/// </summary>
		public RemoveUserResponse(bool bolSuccess, string strResponseMessage)
		{
			this.bolSuccess = bolSuccess;
			this.strResponseMessage = strResponseMessage;
		}
	}
}
