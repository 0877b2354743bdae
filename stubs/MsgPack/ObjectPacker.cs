// Stand-in for the MessagePack serializer's ObjectPacker (the part src/MsgPack does not hold):
// packs an object's fields (from ReflectionCache) as a map keyed by field name; List<T> and arrays
// as arrays, enums as numbers, strings as UTF-8 raw, null as nil. Bad input gives FormatException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace MsgPack
{
	public class ObjectPacker
	{
		public byte[] Pack( object o )
		{
			using( MemoryStream strm = new MemoryStream() ) {
				Pack( new MsgPackWriter( strm ), o );
				return strm.ToArray();
			}
		}

		public T Unpack<T>( byte[] buf )
		{
			using( MemoryStream strm = new MemoryStream( buf ) ) {
				return (T)Unpack( new MsgPackReader( strm ), typeof( T ) );
			}
		}

		void Pack( MsgPackWriter writer, object o )
		{
			if( o == null ) {
				writer.WriteNil();
				return;
			}
			Type t = o.GetType();
			if( t.IsEnum ) {
				// 列挙型は数値で保存
				if( Enum.GetUnderlyingType( t ) == typeof( ulong ) ) {
					writer.Write( Convert.ToUInt64( o ) );
				} else {
					writer.Write( Convert.ToInt64( o ) );
				}
				return;
			}
			if( t.IsPrimitive ) {
				switch( Type.GetTypeCode( t ) ) {
				case TypeCode.Boolean: writer.Write( (bool)o ); return;
				case TypeCode.Single: writer.Write( (float)o ); return;
				case TypeCode.Double: writer.Write( (double)o ); return;
				case TypeCode.UInt64: writer.Write( (ulong)o ); return;
				case TypeCode.Byte:
				case TypeCode.UInt16:
				case TypeCode.UInt32: writer.Write( Convert.ToUInt64( o ) ); return;
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64: writer.Write( Convert.ToInt64( o ) ); return;
				default: throw new NotSupportedException( t.FullName );
				}
			}
			string s = o as string;
			if( s != null ) {
				writer.Write( s );
				return;
			}
			IList list = o as IList;
			if( list != null ) {
				writer.WriteArrayHeader( list.Count );
				foreach( object item in list ) {
					Pack( writer, item );
				}
				return;
			}
			IDictionary<string, FieldInfo> fields = ReflectionCache.Lookup( t ).FieldMap;
			writer.WriteMapHeader( fields.Count );
			foreach( KeyValuePair<string, FieldInfo> pair in fields ) {
				writer.Write( pair.Key );
				Pack( writer, pair.Value.GetValue( o ) );
			}
		}

		object Unpack( MsgPackReader reader, Type t )
		{
			if( !reader.Read() ) {
				throw new FormatException( "MessagePack data is truncated" );
			}
			if( reader.Type == TypePrefixes.Nil ) {
				if( t.IsValueType && Nullable.GetUnderlyingType( t ) == null ) {
					throw new FormatException( "nil for " + t.FullName );
				}
				return null;
			}
			t = Nullable.GetUnderlyingType( t ) ?? t;

			if( t.IsEnum ) {
				return Enum.ToObject( t, ReadNumber( reader, Enum.GetUnderlyingType( t ) ) );
			}
			if( t == typeof( bool ) ) {
				if( reader.Type == TypePrefixes.True ) return true;
				if( reader.Type == TypePrefixes.False ) return false;
				throw new FormatException( reader.Type + " for bool" );
			}
			if( t.IsPrimitive ) {
				return ReadNumber( reader, t );
			}
			if( t == typeof( string ) ) {
				return Encoding.UTF8.GetString( ReadRaw( reader ) );
			}
			if( t.IsArray ) {
				Type elem = t.GetElementType();
				Array arr = Array.CreateInstance( elem, (int)ArrayLength( reader ) );
				for( int i = 0; i < arr.Length; i++ ) {
					arr.SetValue( Unpack( reader, elem ), i );
				}
				return arr;
			}
			if( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ) ) {
				Type elem = t.GetGenericArguments()[0];
				int count = (int)ArrayLength( reader );
				IList list = (IList)Activator.CreateInstance( t, count );
				for( int i = 0; i < count; i++ ) {
					list.Add( Unpack( reader, elem ) );
				}
				return list;
			}

			// それ以外はフィールド名のマップ。足りないフィールドは既定値のまま(古いセーブ)
			if( !IsMap( reader.Type ) ) {
				throw new FormatException( reader.Type + " for " + t.FullName );
			}
			object o = Activator.CreateInstance( t, true );
			IDictionary<string, FieldInfo> fields = ReflectionCache.Lookup( t ).FieldMap;
			uint pairs = reader.Length;
			for( uint i = 0; i < pairs; i++ ) {
				string name = (string)Unpack( reader, typeof( string ) );
				FieldInfo field;
				if( name != null && fields.TryGetValue( name, out field ) ) {
					field.SetValue( o, Unpack( reader, field.FieldType ) );
				} else {
					Skip( reader );
				}
			}
			return o;
		}

		static bool IsMap( TypePrefixes p )
		{
			return p == TypePrefixes.FixMap || p == TypePrefixes.Map16 || p == TypePrefixes.Map32;
		}

		static uint ArrayLength( MsgPackReader reader )
		{
			switch( reader.Type ) {
			case TypePrefixes.FixArray:
			case TypePrefixes.Array16:
			case TypePrefixes.Array32:
				return reader.Length;
			default:
				throw new FormatException( reader.Type + " where an array is expected" );
			}
		}

		static byte[] ReadRaw( MsgPackReader reader )
		{
			switch( reader.Type ) {
			case TypePrefixes.FixRaw:
			case TypePrefixes.Raw16:
			case TypePrefixes.Raw32:
				byte[] raw = new byte[reader.Length];
				reader.ReadValueRaw( raw, 0, raw.Length );
				return raw;
			default:
				throw new FormatException( reader.Type + " where a raw is expected" );
			}
		}

		// Reads the current number as type t (a primitive number type); out of range is a FormatException.
		static object ReadNumber( MsgPackReader reader, Type t )
		{
			object v;
			switch( reader.Type ) {
			case TypePrefixes.PositiveFixNum:
			case TypePrefixes.NegativeFixNum:
			case TypePrefixes.Int8:
			case TypePrefixes.Int16:
			case TypePrefixes.Int32:
			case TypePrefixes.Int64:
				v = reader.ValueSigned64;
				break;
			case TypePrefixes.UInt8:
			case TypePrefixes.UInt16:
			case TypePrefixes.UInt32:
			case TypePrefixes.UInt64:
				v = reader.ValueUnsigned64;
				break;
			case TypePrefixes.Float:
				if( t != typeof( float ) && t != typeof( double ) ) goto default;
				v = reader.ValueFloat;
				break;
			case TypePrefixes.Double:
				if( t != typeof( float ) && t != typeof( double ) ) goto default;
				v = reader.ValueDouble;
				break;
			default:
				throw new FormatException( reader.Type + " for " + t.FullName );
			}
			try {
				return Convert.ChangeType( v, t );
			} catch( OverflowException e ) {
				throw new FormatException( v + " does not fit " + t.FullName, e );
			} catch( InvalidCastException e ) {
				throw new FormatException( v + " is not a " + t.FullName, e );
			}
		}

		// Skips one whole value (a field this class does not have), without recursion.
		static void Skip( MsgPackReader reader )
		{
			ulong pending = 1;
			while( pending > 0 ) {
				pending--;
				if( !reader.Read() ) {
					throw new FormatException( "MessagePack data is truncated" );
				}
				switch( reader.Type ) {
				case TypePrefixes.FixRaw:
				case TypePrefixes.Raw16:
				case TypePrefixes.Raw32:
					ReadRaw( reader );
					break;
				case TypePrefixes.FixArray:
				case TypePrefixes.Array16:
				case TypePrefixes.Array32:
					pending += reader.Length;
					break;
				case TypePrefixes.FixMap:
				case TypePrefixes.Map16:
				case TypePrefixes.Map32:
					pending += 2UL * reader.Length;
					break;
				case TypePrefixes.PositiveFixNum:
				case TypePrefixes.NegativeFixNum:
				case TypePrefixes.Nil:
				case TypePrefixes.True:
				case TypePrefixes.False:
				case TypePrefixes.Float:
				case TypePrefixes.Double:
				case TypePrefixes.UInt8:
				case TypePrefixes.UInt16:
				case TypePrefixes.UInt32:
				case TypePrefixes.UInt64:
				case TypePrefixes.Int8:
				case TypePrefixes.Int16:
				case TypePrefixes.Int32:
				case TypePrefixes.Int64:
					break;
				default:
					throw new FormatException( "unknown MessagePack prefix " + (byte)reader.Type );
				}
			}
		}
	}
}
