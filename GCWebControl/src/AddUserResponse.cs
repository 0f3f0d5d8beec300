/*
 * Reply for addUser, with a Success flag and a ResponseMessage. The service returns (true, empty
 * string) when the client call completes, and (false, text ending in the exception message) when
 * it throws.
 */
using System.Xml.Serialization;

namespace de.obtatra.groupchat
{
	/// <summary>
	/// Summary description for AddUserResponse.
	/// </summary>
	[XmlType(Namespace="http://www.chatadmin.example/gcwebcontrol/AddUserResponseMessage.xsd")]
	public class AddUserResponse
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
		
		public AddUserResponse()
		{
		}
	
		/// <summary>
		/// The service only ever builds replies through this constructor, so both fields are always
		/// set together.
		/// </summary>
		public AddUserResponse(bool bolSuccess, string strResponseMessage)
		{
			this.bolSuccess = bolSuccess;
			this.strResponseMessage = strResponseMessage;
		}
	}
}
