// Stand-in for the MessagePack serializer's reader (the part src/MsgPack does not hold): reads one
// MessagePack header at a time from a stream, following src/MsgPack/TypePrefixes.
using System;
using System.Buffers.Binary;
using System.IO;

namespace MsgPack
{
	public class MsgPackReader
	{
		Stream _strm;
		byte[] _tmp = new byte[8];

		public MsgPackReader( Stream strm )
		{
			_strm = strm;
		}

		/// <summary>Prefix family of the value just read (PositiveFixNum, FixRaw, ... for the fix forms).</summary>
		public TypePrefixes Type { get; private set; }

		/// <summary>Byte count of a raw, element count of an array, pair count of a map.</summary>
		public uint Length { get; private set; }

		public int ValueSigned { get; private set; }
		public long ValueSigned64 { get; private set; }
		public uint ValueUnsigned { get; private set; }
		public ulong ValueUnsigned64 { get; private set; }
		public float ValueFloat { get; private set; }
		public double ValueDouble { get; private set; }

		/// <summary>
		/// Reads the next header and any number it carries. A raw's bytes are then read with
		/// ReadValueRaw, an array's or map's items with further Read calls. Returns false when the
		/// input ends before the header, or (on a seekable stream) before the data its length
		/// announces. An unknown prefix is returned as Type for the caller to refuse.
		/// </summary>
		public bool Read()
		{
			int b = _strm.ReadByte();
			if( b < 0 ) {
				return false;
			}
			Length = 0;
			if( b <= 0x7f ) {
				Type = TypePrefixes.PositiveFixNum;
				SetSigned( b );
				return true;
			}
			if( b >= 0xe0 ) {
				Type = TypePrefixes.NegativeFixNum;
				SetSigned( (sbyte)b );
				return true;
			}
			if( b >= 0xa0 && b <= 0xbf ) {
				Type = TypePrefixes.FixRaw;
				Length = (uint)(b & 0x1f);
				return CheckRemain( Length );
			}
			if( b >= 0x90 && b <= 0x9f ) {
				Type = TypePrefixes.FixArray;
				Length = (uint)(b & 0x0f);
				return CheckRemain( Length );
			}
			if( b >= 0x80 && b <= 0x8f ) {
				Type = TypePrefixes.FixMap;
				Length = (uint)(b & 0x0f);
				return CheckRemain( 2UL * Length );
			}

			Type = (TypePrefixes)b;
			switch( Type ) {
			case TypePrefixes.Float:
				if( !Fill( 4 ) ) return false;
				ValueFloat = BinaryPrimitives.ReadSingleBigEndian( _tmp );
				return true;
			case TypePrefixes.Double:
				if( !Fill( 8 ) ) return false;
				ValueDouble = BinaryPrimitives.ReadDoubleBigEndian( _tmp );
				return true;
			case TypePrefixes.UInt8:
				if( !Fill( 1 ) ) return false;
				SetUnsigned( _tmp[0] );
				return true;
			case TypePrefixes.UInt16:
				if( !Fill( 2 ) ) return false;
				SetUnsigned( BinaryPrimitives.ReadUInt16BigEndian( _tmp ) );
				return true;
			case TypePrefixes.UInt32:
				if( !Fill( 4 ) ) return false;
				SetUnsigned( BinaryPrimitives.ReadUInt32BigEndian( _tmp ) );
				return true;
			case TypePrefixes.UInt64:
				if( !Fill( 8 ) ) return false;
				ValueUnsigned64 = BinaryPrimitives.ReadUInt64BigEndian( _tmp );
				ValueUnsigned = (uint)ValueUnsigned64;
				return true;
			case TypePrefixes.Int8:
				if( !Fill( 1 ) ) return false;
				SetSigned( (sbyte)_tmp[0] );
				return true;
			case TypePrefixes.Int16:
				if( !Fill( 2 ) ) return false;
				SetSigned( BinaryPrimitives.ReadInt16BigEndian( _tmp ) );
				return true;
			case TypePrefixes.Int32:
				if( !Fill( 4 ) ) return false;
				SetSigned( BinaryPrimitives.ReadInt32BigEndian( _tmp ) );
				return true;
			case TypePrefixes.Int64:
				if( !Fill( 8 ) ) return false;
				ValueSigned64 = BinaryPrimitives.ReadInt64BigEndian( _tmp );
				ValueSigned = (int)ValueSigned64;
				return true;
			case TypePrefixes.Raw16:
			case TypePrefixes.Array16:
			case TypePrefixes.Map16:
				if( !Fill( 2 ) ) return false;
				Length = BinaryPrimitives.ReadUInt16BigEndian( _tmp );
				return CheckRemain( Type == TypePrefixes.Map16 ? 2UL * Length : Length );
			case TypePrefixes.Raw32:
			case TypePrefixes.Array32:
			case TypePrefixes.Map32:
				if( !Fill( 4 ) ) return false;
				Length = BinaryPrimitives.ReadUInt32BigEndian( _tmp );
				return CheckRemain( Type == TypePrefixes.Map32 ? 2UL * Length : Length );
			default:
				// Nil, False, True carry nothing; any other prefix is left for the caller.
				return true;
			}
		}

		/// <summary>Reads count bytes of the current raw into buf; throws FormatException if the input ends first.</summary>
		public int ReadValueRaw( byte[] buf, int offset, int count )
		{
			int done = 0;
			while( done < count ) {
				int n = _strm.Read( buf, offset + done, count - done );
				if( n <= 0 ) {
					throw new FormatException( "MessagePack raw is truncated" );
				}
				done += n;
			}
			return done;
		}

		void SetSigned( long v )
		{
			ValueSigned64 = v;
			ValueSigned = (int)v;
		}

		void SetUnsigned( uint v )
		{
			ValueUnsigned = v;
			ValueUnsigned64 = v;
		}

		bool Fill( int n )
		{
			int done = 0;
			while( done < n ) {
				int r = _strm.Read( _tmp, done, n - done );
				if( r <= 0 ) {
					return false;
				}
				done += r;
			}
			return true;
		}

		// Every raw byte, array item and map key or value takes at least one byte, so a length
		// beyond what is left of a seekable stream means the input is truncated.
		bool CheckRemain( ulong atLeast )
		{
			if( !_strm.CanSeek ) {
				return true;
			}
			return atLeast <= (ulong)(_strm.Length - _strm.Position);
		}
	}
}
