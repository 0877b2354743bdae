using System;

namespace MsgPack
{
	/// <summary>
	/// These are MessagePack byte markers. Fix* values are bases that carry a count, e.g. a
	/// 3-element array is 144+3 = 147.
	/// </summary>
	public enum TypePrefixes : byte
	{
		PositiveFixNum = 0, //0x00-
		NegativeFixNum = 224, //0xe0
		Nil = 192, //0xc0
		False = 194, //0xc2
		True = 195, //0xc3
		Float = 202, //0xca
		Double = 203, //0xcb
		UInt8 = 204, //0xcc
		UInt16 = 205, //0xcd
		UInt32 = 206, //0xce
		UInt64 = 207, //0xcf
		Int8 = 208, //0xd0
		Int16 = 209, //0xd1
		Int32 = 210, //0xd2
		Int64 = 211, //0xd3
		Raw16 = 218, //0xda
		Raw32 = 219, //0xdb
		Array16 = 220, //0xdc
		Array32 = 221, //0xdd
		Map16 = 222, //0xde
		Map32 = 223, //0xdf
		FixRaw = 160, //0xa0-
		FixArray = 144, //0x90-
		FixMap = 128, //0x80-
	}
}
