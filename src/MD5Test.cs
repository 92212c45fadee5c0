using System.Security.Cryptography;
using System.Text;

public static class MD5Test {

	/// <summary>
	/// MD5 of the UTF-8 bytes as 32 lowercase hex characters, the form the server compares.
	/// </summary>
	public static string Md5Sum(string strToEncrypt) {
		byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder hash = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++) {
			hash.Append(hashBytes[i].ToString("x2"));
		}
		return hash.ToString();
	}
}
