namespace de.obtatra.sharedcommon
{
	using System;
	using System.Numerics;
	using System.Text;
	using System.Xml;

	/// <summary>
	/// Reads an RSA public key (an RSAKeyValue element with base64 Modulus and Exponent) from the
	/// given XML file and recovers texts that were encrypted with the matching private key.
	/// </summary>
	public class RSACryptography
	{
		private BigInteger modulus;
		private BigInteger exponent;
		private int keyLength;

		public RSACryptography(string strKeyFile)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(strKeyFile);
			XmlNode key = doc.SelectSingleNode("//RSAKeyValue");
			if (key == null)
				throw new ArgumentException("no RSAKeyValue in " + strKeyFile);
			byte[] mod = Convert.FromBase64String(key["Modulus"].InnerText);
			keyLength = mod.Length;
			modulus = FromBigEndian(mod);
			exponent = FromBigEndian(Convert.FromBase64String(key["Exponent"].InnerText));
		}

		/// <summary>
		/// Decrypts base64 text with the public key and removes the PKCS#1 type 1 padding.
		/// </summary>
		public string decPub(string strEncrypted)
		{
			BigInteger m = BigInteger.ModPow(FromBigEndian(Convert.FromBase64String(strEncrypted)), exponent, modulus);
			byte[] le = m.ToByteArray();
			byte[] block = new byte[keyLength];
			for (int i = 0; i < le.Length && i < keyLength; i++)
				block[keyLength - 1 - i] = le[i];
			if (block[0] != 0 || block[1] != 1)
				throw new FormatException("bad padding");
			int sep = Array.IndexOf(block, (byte)0, 2);
			if (sep < 0)
				throw new FormatException("bad padding");
			return Encoding.UTF8.GetString(block, sep + 1, keyLength - sep - 1);
		}

		private static BigInteger FromBigEndian(byte[] data)
		{
			byte[] le = new byte[data.Length + 1];
			for (int i = 0; i < data.Length; i++)
				le[i] = data[data.Length - 1 - i];
			return new BigInteger(le);
		}
	}
}
