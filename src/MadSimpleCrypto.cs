/*
 * Keeps an unmanaged value in memory only as its raw bytes XORed with a random mask of the same
 * length, and rebuilds the value on each read of Value. Dispose zeroes both arrays.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Mad
{
	public class MadSimpleCrypto<T> : IDisposable where T : unmanaged
	{
		private byte[] mask;
		private byte[] data;

		public MadSimpleCrypto(T value)
		{
			data = MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref value, 1)).ToArray();
			mask = RandomNumberGenerator.GetBytes(data.Length);
			for (int i = 0; i < data.Length; i++)
				data[i] ^= mask[i];
		}

		public T Value
		{
			get
			{
				byte[] plain = new byte[data.Length];
				for (int i = 0; i < data.Length; i++)
					plain[i] = (byte)(data[i] ^ mask[i]);
				return MemoryMarshal.Read<T>(plain);
			}
		}

		public void Dispose()
		{
			Array.Clear(data, 0, data.Length);
			Array.Clear(mask, 0, mask.Length);
		}
	}
}
