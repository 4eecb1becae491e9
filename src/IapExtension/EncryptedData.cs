/*
 * Stores a value only as a Base64 string in which every UTF-8 byte of its ToString text is paired
 * with a filler byte, and converts it back through Convert.ChangeType on each read of Value.
 * Setting Value or constructing with a value encodes it. The two-argument constructor takes an
 * already encoded string and ignores its second argument.
 */
using UnityEngine;
using System;
using System.Text;

namespace IapExtension
{
	/// <summary>
	/// 加密数据封装，主要使用在需要加密的金币数据上
	/// </summary>
	public class EncryptedData<T>
	{
		// 记录加密后数据的字符串
		private string _encryptedValue;

		public EncryptedData()
		{
			Value = default(T);
		}

		/// <summary>
		/// 存储数据时，使用该构造函数
		/// </summary>
		/// <param name="val">T类型的数据值</param>
		public EncryptedData(T val)
		{
			Value = val;
		}

		/// <summary>
		/// 加载数据时，使用该构造函数
		/// </summary>
		/// <param name="encValue">已经加密后的数据String类型</param>
		public EncryptedData(String encValue, bool unused)
		{
			EncryptedValue = encValue;
		}

		/// <summary>
		/// 对value值进行现场加密解密。加密后的内部存储为String类型
		/// </summary>
		public T Value
		{
			get
			{
				return Decrypt(_encryptedValue);
			}

			set
			{
				_encryptedValue = Encrypt(value);
			}
		}

		/// <summary>
		/// 存储的已加密String值
		/// </summary>
		public String EncryptedValue
		{
			get
			{
				return _encryptedValue;
			}

			set
			{
				// Decodes first, so malformed Base64 throws before the stored string is replaced.
				Decrypt(value);

				_encryptedValue = value;
			}
		}


		/// <summary>
		/// 加密
		/// </summary>
		/// <param name="val">需要加密的数据</param>
		/// <returns>加密后的数据string类型</returns>
		private String Encrypt(T val)
		{
			// Null values and empty text are both stored as null, which Decrypt maps back to
			// default(T).
			if (val == null) 
			{
				return null;
			}

			// convert to T to String
			String encryptString = val.ToString ();
			
			// check null or empty
			
			if (String.IsNullOrEmpty (encryptString)) 
			{
				return null;
			}
			
			// convert string to bytes
			byte[] bytes = Encoding.UTF8.GetBytes (encryptString);
			
			// encrypt
			byte[] encBytes = new byte[bytes.Length * 2];


			for (int i = 0; i < encBytes.Length; i++) 
			{
				if (i% 2 == 1) 
				{
					// Odd slots hold 128 minus the byte, wrapping as a byte: 49 becomes 79 and 200
					// becomes 184, and Decrypt's same subtraction restores each. Even slots hold
					// the current millisecond modulo 128.
					encBytes[i] = (byte)(128 - bytes[i/2]);
				}
				else
				{
					encBytes[i] = (byte) ( DateTime.Now.Millisecond % 128);
				}
			}
	
			
			// clear
			Array.Clear (bytes, 0, bytes.Length);
			
			String encVal = Convert.ToBase64String(encBytes);
			Array.Clear (encBytes, 0, encBytes.Length);
			
			return encVal;
		}
		
		private T Decrypt (String encVal)
		{
			if (String.IsNullOrEmpty (encVal))
			{
				encVal = null;
				return default(T);
			}
			
			byte[] bytes = Convert.FromBase64String(encVal);
			encVal = null;
			
			// decrypt
            byte[] decBytes = new byte[bytes.Length / 2];


			for (int i = 0; i < bytes.Length; i++) 
			{
				if (i% 2 == 1) 
				{
					decBytes[i/2] = (byte)(128 - bytes[i]);
				}
			}
			
			
			Array.Clear (bytes, 0, bytes.Length);
			
			// get bytes
			
			
			String result = Encoding.UTF8.GetString (decBytes);
			Array.Clear (decBytes, 0, decBytes.Length);
			
			try{
				// A conversion failure is logged and yields default(T) instead of throwing.
				return (T)Convert.ChangeType (result, typeof(T));
			} catch (Exception e) {
				Debug.LogException (e);
				return default(T);
			}
		}
	}
}
