/*
 * Holds a byte array that grows by reallocation, with null standing for empty so Length reports 0;
 * Append joins old and new bytes into a fresh array, and Copy returns a clamped slice.
 */
namespace Privavio.ProtSuite
{
	using System;

	internal class Buffer
	{
		private byte[] value;

		public byte this[int index]
		{
			get
			{
				return value[index];
			}
			set
			{
				this.value[index] = value;
			}
		}

		public byte[] Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}

		public int Length
        {
			get
			{
				return (value != null) ? value.Length : 0;
			}
		}

		public void Clear()
		{
			value = null;
		}

		public void Append(byte[] value)
		{
			if (value == null)
				return;
			
			byte[] temp = new byte[Length + value.Length];
			if (Length > 0)
				this.value.CopyTo(temp, 0);
			// Length still gives the old size here, because the field is replaced only after
			// copying; old 3 bytes plus 2 new puts the new ones at index 3.
			value.CopyTo(temp, Length);

			this.value = temp;
		}

		public byte[] Copy(int offset, int count)
		{
			// An empty buffer, a negative offset or an offset at or past the end yields null.
			if (Length == 0)
				return null;
			if (offset < 0)
				return null;
			if (offset >= Length)
				return null;

			// Length 10, offset 8, count 5 is cut to 2 bytes.
			if (offset + count > Length)
				count = Length - offset;
			byte[] temp = new byte[count];
			System.Buffer.BlockCopy(value, offset, temp, 0, count);
			return temp;
		}

		public Buffer()
		{
			value = null;
		}

		public Buffer(int length)
		{
			value = (length > 0) ? new byte[length] : null;
		}

		public Buffer(Buffer other)
		{
			if (other.Length > 0)
			{
				value = new byte[other.Length];
				other.Value.CopyTo(value, 0);
			}
			else
			{
				value = null;
			}
		}
	}
}
