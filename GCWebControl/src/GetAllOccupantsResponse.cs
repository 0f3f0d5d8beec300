/*
 * Reply for getAllOccupants, holding an occupant count together with the usual Success flag and
 * ResponseMessage. The service sets Occupants only after a successful client call, so on failure
 * the count is 0 and Success is false.
 */
using System.Xml.Serialization;

namespace de.obtatra.groupchat
{
	/// <summary>
	/// Summary description for getAllOccupantsResponse.
	/// </summary>
	[XmlType(Namespace="http://www.chatadmin.example/gcwebcontrol/GetAllOccupantsResponseMessage.xsd")]
	public class GetAllOccupantsResponse
	{
		private bool bolSuccess;
		private string strResponseMessage;
		/// <summary>
		/// The count defaults to 0 in every constructor here; only the Occupants setter changes it.
		/// </summary>
		private int intOccupants;

        /// <summary>
        /// This property is declared before Success and ResponseMessage, and XmlSerializer writes
        /// elements in declaration order, so Occupants comes first in the reply XML.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Occupants
        {
            get
            {
                return this.intOccupants;
            }
            set
            {
                this.intOccupants = value;
            }
        }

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
		
		public GetAllOccupantsResponse()
		{
		}
	
		/// <summary>
		/// This constructor sets only the flag and message. For example, new
		/// GetAllOccupantsResponse(false, "x") serializes with Occupants 0.
		/// </summary>
		public GetAllOccupantsResponse(bool bolSuccess, string strResponseMessage)
		{
			this.bolSuccess = bolSuccess;
			this.strResponseMessage = strResponseMessage;
		}
	}
}
