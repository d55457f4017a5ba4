/*
 * Builds a named message in a byte buffer. The name goes first, as a string. Each push then
 * appends one type-tag byte and its payload, and mOffset ends as the message length.
 */
using System.Text;
using UnityEngine;

public class TextProtocolData
{
	public TextProtocolDataType mType;
	public object mValue;
}

public class TextProtocol{
	public System.Byte[] mData;
	public int mOffset;
	
	/// <summary>
	/// The buffer is a fixed 524288 bytes with no bounds check, so writing past its end throws.
	/// Example: name "ab" takes 1 tag + 4 length + 2 bytes, giving mOffset 7, and push(5) brings it
	/// to 12.
	/// </summary>
	public TextProtocol(string name)
	{
		mData = new System.Byte[1024*512];
		mOffset = 0;
		mData[mOffset] = (byte)TextProtocolDataType.TPDT_String;
		mOffset++;
		
		byte[] temp = System.Text.Encoding.UTF8.GetBytes(name);
		// The length prefix is the UTF-8 byte count, not the character count, in BitConverter's
		// machine byte order.
		System.Array.Copy( System.BitConverter.GetBytes(temp.Length),0,mData,mOffset,4 );
		mOffset += 4;
		System.Array.Copy( temp,0,mData,mOffset,temp.Length );
		mOffset += temp.Length;
	}
	
	public void push( int value )
	{
		mData[mOffset] = (byte)TextProtocolDataType.TPDT_Integer;
		mOffset++;
		System.Array.Copy( System.BitConverter.GetBytes(value),0,mData,mOffset,4 );
		mOffset += 4;	
	}
	
	public void push( float value )
	{
		mData[mOffset] = (byte)TextProtocolDataType.TPDT_Float;
		mOffset++;
		System.Array.Copy( System.BitConverter.GetBytes(value),0,mData,mOffset,4 );
		mOffset += 4;
	}
	
	public void push( string value )
	{
		mData[mOffset] = (byte)TextProtocolDataType.TPDT_String;
		mOffset++;
		
		byte[] temp = System.Text.Encoding.UTF8.GetBytes(value);
		System.Array.Copy( System.BitConverter.GetBytes(temp.Length),0,mData,mOffset,4 );
		mOffset += 4;
		System.Array.Copy( temp,0,mData,mOffset,temp.Length );
		mOffset += temp.Length;
	}
}
