// Stand-in for the MessagePack serializer's writer (the part src/MsgPack does not hold): writes
// MessagePack bytes to a stream, numbers in their smallest encoding, strings as UTF-8 raw.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace MsgPack
{
	public class MsgPackWriter
	{
		Stream _strm;
		byte[] _tmp = new byte[9];

		public MsgPackWriter( Stream strm )
		{
			_strm = strm;
		}

		public void Write( byte x ) { Write( (ulong)x ); }
		public void Write( ushort x ) { Write( (ulong)x ); }
		public void Write( uint x ) { Write( (ulong)x ); }
		public void Write( sbyte x ) { Write( (long)x ); }
		public void Write( short x ) { Write( (long)x ); }
		public void Write( int x ) { Write( (long)x ); }

		public void Write( ulong x )
		{
			if( x < 128 ) {
				_strm.WriteByte( (byte)x );
			} else if( x <= byte.MaxValue ) {
				_tmp[0] = (byte)TypePrefixes.UInt8;
				_tmp[1] = (byte)x;
				_strm.Write( _tmp, 0, 2 );
			} else if( x <= ushort.MaxValue ) {
				_tmp[0] = (byte)TypePrefixes.UInt16;
				BinaryPrimitives.WriteUInt16BigEndian( _tmp.AsSpan( 1 ), (ushort)x );
				_strm.Write( _tmp, 0, 3 );
			} else if( x <= uint.MaxValue ) {
				_tmp[0] = (byte)TypePrefixes.UInt32;
				BinaryPrimitives.WriteUInt32BigEndian( _tmp.AsSpan( 1 ), (uint)x );
				_strm.Write( _tmp, 0, 5 );
			} else {
				_tmp[0] = (byte)TypePrefixes.UInt64;
				BinaryPrimitives.WriteUInt64BigEndian( _tmp.AsSpan( 1 ), x );
				_strm.Write( _tmp, 0, 9 );
			}
		}

		public void Write( long x )
		{
			// Non-negative values take the unsigned encodings.
			if( x >= 0 ) {
				Write( (ulong)x );
			} else if( x >= -32 ) {
				_strm.WriteByte( (byte)(sbyte)x );
			} else if( x >= sbyte.MinValue ) {
				_tmp[0] = (byte)TypePrefixes.Int8;
				_tmp[1] = (byte)(sbyte)x;
				_strm.Write( _tmp, 0, 2 );
			} else if( x >= short.MinValue ) {
				_tmp[0] = (byte)TypePrefixes.Int16;
				BinaryPrimitives.WriteInt16BigEndian( _tmp.AsSpan( 1 ), (short)x );
				_strm.Write( _tmp, 0, 3 );
			} else if( x >= int.MinValue ) {
				_tmp[0] = (byte)TypePrefixes.Int32;
				BinaryPrimitives.WriteInt32BigEndian( _tmp.AsSpan( 1 ), (int)x );
				_strm.Write( _tmp, 0, 5 );
			} else {
				_tmp[0] = (byte)TypePrefixes.Int64;
				BinaryPrimitives.WriteInt64BigEndian( _tmp.AsSpan( 1 ), x );
				_strm.Write( _tmp, 0, 9 );
			}
		}

		public void Write( float x )
		{
			_tmp[0] = (byte)TypePrefixes.Float;
			BinaryPrimitives.WriteSingleBigEndian( _tmp.AsSpan( 1 ), x );
			_strm.Write( _tmp, 0, 5 );
		}

		public void Write( double x )
		{
			_tmp[0] = (byte)TypePrefixes.Double;
			BinaryPrimitives.WriteDoubleBigEndian( _tmp.AsSpan( 1 ), x );
			_strm.Write( _tmp, 0, 9 );
		}

		public void Write( bool x )
		{
			_strm.WriteByte( (byte)(x ? TypePrefixes.True : TypePrefixes.False) );
		}

		public void WriteNil()
		{
			_strm.WriteByte( (byte)TypePrefixes.Nil );
		}

		/// <summary>A string is written as raw UTF-8 bytes; null is written as nil.</summary>
		public void Write( string x )
		{
			if( x == null ) {
				WriteNil();
				return;
			}
			Write( Encoding.UTF8.GetBytes( x ) );
		}

		/// <summary>Raw bytes: header with the length, then the bytes.</summary>
		public void Write( byte[] bytes )
		{
			WriteHeader( bytes.Length, TypePrefixes.FixRaw, 32, TypePrefixes.Raw16, TypePrefixes.Raw32 );
			_strm.Write( bytes, 0, bytes.Length );
		}

		public void WriteArrayHeader( int count )
		{
			WriteHeader( count, TypePrefixes.FixArray, 16, TypePrefixes.Array16, TypePrefixes.Array32 );
		}

		public void WriteMapHeader( int count )
		{
			WriteHeader( count, TypePrefixes.FixMap, 16, TypePrefixes.Map16, TypePrefixes.Map32 );
		}

		void WriteHeader( int len, TypePrefixes fix, int fixLimit, TypePrefixes p16, TypePrefixes p32 )
		{
			if( len < 0 ) {
				throw new ArgumentOutOfRangeException( "len" );
			}
			if( len < fixLimit ) {
				_strm.WriteByte( (byte)((byte)fix | len) );
			} else if( len <= ushort.MaxValue ) {
				_tmp[0] = (byte)p16;
				BinaryPrimitives.WriteUInt16BigEndian( _tmp.AsSpan( 1 ), (ushort)len );
				_strm.Write( _tmp, 0, 3 );
			} else {
				_tmp[0] = (byte)p32;
				BinaryPrimitives.WriteUInt32BigEndian( _tmp.AsSpan( 1 ), (uint)len );
				_strm.Write( _tmp, 0, 5 );
			}
		}
	}
}
