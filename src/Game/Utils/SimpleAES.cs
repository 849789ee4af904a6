/*
 * Encrypts and decrypts with one RijndaelManaged instance; each object creates its encryptor and
 * decryptor once from the class-wide key and vector. The string methods encode text as UTF-8 and
 * carry ciphertext as Base64, while the byte methods go straight to Transform.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Game.Utils;



namespace Game.Utils{
	public class SimpleAES
	 {
		// Placeholder: supply the application's 32 byte key.
		static byte[] key = new byte[32];
		
		// Placeholder: supply the application's 16 byte vector.
		static byte[] vector = new byte[16];
		
		ICryptoTransform encryptor, decryptor;
		UTF8Encoding encoder;
		
		public SimpleAES()
		 {
			RijndaelManaged rm = new RijndaelManaged();
			encryptor = rm.CreateEncryptor(key, vector);
			decryptor = rm.CreateDecryptor(key, vector);
			encoder = new UTF8Encoding();
		}
		
		public string Encrypt(string unencrypted)
		 {
			return Convert.ToBase64String(Encrypt(encoder.GetBytes(unencrypted)));
		}
		
		public string Decrypt(string encrypted)
		 {
			return encoder.GetString(Decrypt(Convert.FromBase64String(encrypted)));
		}
		
		public byte[] Encrypt(byte[] buffer)
		 {
			return Transform(buffer, encryptor);
		}
		
		public byte[] Decrypt(byte[] buffer)
		 {
			return Transform(buffer, decryptor);
		}
		
		/// <summary>
		/// Writes the whole buffer through a CryptoStream into memory; disposing the stream writes
		/// the final padded block, so ToArray is read only after the using block.
		/// </summary>
		protected byte[] Transform(byte[] buffer, ICryptoTransform transform)
		 {
			MemoryStream stream = new MemoryStream();
			using (CryptoStream cs = new CryptoStream(stream, transform, CryptoStreamMode.Write)) {
				cs.Write(buffer, 0, buffer.Length);
			}
			return stream.ToArray();
		}
	}

}
