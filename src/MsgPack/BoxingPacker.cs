/*
 * Converts between plain .NET objects and MessagePack data without type information. Pack walks an
 * object recursively through MsgPackWriter, and Unpack rebuilds boxed values through
 * MsgPackReader. Pack accepts null, the listed primitives, strings, any IDictionary, arrays of
 * KeyValuePair (written as maps) and other arrays; anything else throws NotSupportedException.
 * Unpack returns boxed numbers, bools, null, byte arrays for raw data, object arrays and
 * Dictionary<object, object>.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;

namespace MsgPack
{
	public class BoxingPacker
	{
		/// <summary>
		/// The open generic KeyValuePair&lt;,&gt; lets Pack recognise arrays of KeyValuePair with
		/// any key and value types.
		/// </summary>
		private static Type KeyValuePairDefinitionType;

		static BoxingPacker()
		{
			KeyValuePairDefinitionType = typeof( KeyValuePair<object, object> ).GetGenericTypeDefinition();
		}

		public void Pack( Stream strm, object o )
		{
			MsgPackWriter writer = new MsgPackWriter(strm);
			Pack(writer, o);
		}

		public byte[] Pack( object o )
		{
			// Packs into a memory stream and returns a copy of its bytes.
			using (MemoryStream strm = new MemoryStream())
			{
				Pack( strm, o );
				return strm.ToArray();
			}
		}

		private void Pack( MsgPackWriter writer, object o )
		{
			if (o == null)
			{
				writer.WriteNil();
				return;
			}

			var type = o.GetType();
			// Dispatch is by exact type. char, IntPtr and UIntPtr are primitives that are not
			// listed, so they throw.
			if ( type.IsPrimitive )
			{
				if( type.Equals( typeof( int ) ) ) {
					writer.Write((int)o);
				} else if( type.Equals( typeof( uint ) ) ) {
					writer.Write((uint)o);
				} else if( type.Equals( typeof( float ) ) ) {
					writer.Write((float)o);
				} else if( type.Equals( typeof( double ) ) ) {
					writer.Write((double)o);
				} else if( type.Equals( typeof( long ) ) ) {
					writer.Write((long)o);
				} else if( type.Equals( typeof( ulong ) ) ) {
					writer.Write((ulong)o);
				} else if( type.Equals( typeof( bool ) ) ) {
					writer.Write((bool)o);
				} else if( type.Equals( typeof( byte ) ) ) {
					writer.Write((byte)o);
				} else if( type.Equals( typeof( sbyte ) ) ) {
					writer.Write((sbyte)o);
				} else if( type.Equals( typeof( short ) ) ) {
					writer.Write((short)o);
				} else if( type.Equals( typeof( ushort ) ) ) {
					writer.Write((ushort)o);
				} else {
					throw new NotSupportedException();
				}
				return;
			}
			if( type.Equals( typeof( string ) ) ) {
				writer.Write((string)o);
				return;
			}
			// A map header with Count is written first, then each key and its value, each packed
			// recursively.
			var dict = o as System.Collections.IDictionary;
			if( dict != null ) {
				writer.WriteMapHeader( dict.Count );
				foreach( System.Collections.DictionaryEntry entry in dict ) {
					Pack(writer, entry.Key);
					Pack(writer, entry.Value);
				}
				return;
			}
			if (type.IsArray)
			{
				var arr = (Array)o;

				Type element = type.GetElementType();
				// Uses reflection on Key and Value, so an array of two pairs, for example 1 with
				// "a" and 2 with "b", packs as a two-entry map.
				if (element.IsGenericType && element.GetGenericTypeDefinition().Equals(KeyValuePairDefinitionType) )
				{
					PropertyInfo keyPropertyInfo = element.GetProperty("Key");
					PropertyInfo valePropertyInfo = element.GetProperty("Value");

					writer.WriteMapHeader(arr.Length);
					for (int i = 0; i < arr.Length; i++)
					{
						object item = arr.GetValue(i);
						Pack(writer, keyPropertyInfo.GetValue(item, null));
						Pack(writer, valePropertyInfo.GetValue(item, null));
					}
					return;
				}
				else
				{
					// Each element is packed recursively, so an object array with mixed element
					// types works.
					writer.WriteArrayHeader(arr.Length);
					for (int i = 0; i < arr.Length; i++)
					{
						Pack(writer, arr.GetValue(i));
					}
					return;
				}
			}
			// Types such as List<T> or custom classes reach this point and are rejected.
			throw new NotSupportedException();
		}

		public object Unpack(Stream strm)
		{
			MsgPackReader reader = new MsgPackReader(strm);
			return Unpack(reader);
		}

		/// <summary>
		/// Reads one value from size bytes starting at offset. Bytes after that first value are
		/// ignored.
		/// </summary>
		public object Unpack( byte[] buf, int offset, int size )
		{
			using (MemoryStream strm = new MemoryStream(buf, offset, size))
			{
				return Unpack(strm);
			}
		}

		public object Unpack(byte[] buf)
		{
			return Unpack(buf, 0, buf.Length);
		}

		private object Unpack(MsgPackReader reader)
		{
			// When Read reports that nothing could be read, the input is treated as malformed.
			if (!reader.Read())
			{
				throw new FormatException();
			}

			switch (reader.Type)
			{
			// The boxed result follows the encoded width, not the original type: the smaller
			// signed forms come back as ValueSigned and Int64 as ValueSigned64.
			case TypePrefixes.Int8:
			case TypePrefixes.Int16:
			case TypePrefixes.Int32:
			case TypePrefixes.NegativeFixNum:
			case TypePrefixes.PositiveFixNum:
				return reader.ValueSigned;
			case TypePrefixes.Int64:
				return reader.ValueSigned64;
			case TypePrefixes.UInt8:
			case TypePrefixes.UInt16:
			case TypePrefixes.UInt32:
				return reader.ValueUnsigned;
			case TypePrefixes.UInt64:
				return reader.ValueUnsigned64;
			case TypePrefixes.True:
				return true;
			case TypePrefixes.False:
				return false;
			case TypePrefixes.Float:
				return reader.ValueFloat;
			case TypePrefixes.Double:
				return reader.ValueDouble;
			case TypePrefixes.Nil:
				return null;
			case TypePrefixes.Raw16:
			case TypePrefixes.Raw32:
			case TypePrefixes.FixRaw:
				// Raw data comes back as a new byte array of exactly the encoded length.
				var raw = new byte[reader.Length];
				reader.ReadValueRaw(raw, 0, raw.Length);
				return raw;
			case TypePrefixes.Array16:
			case TypePrefixes.Array32:
			case TypePrefixes.FixArray:
				// Each element is unpacked recursively, in order.
				var arr = new object[reader.Length];
				for (int i = 0; i < arr.Length; i++)
				{
					arr[i] = Unpack(reader);
				}
				return arr;
			case TypePrefixes.Map16:
			case TypePrefixes.Map32:
			case TypePrefixes.FixMap:
				var dict = new Dictionary<object, object>((int) reader.Length);
				int count = (int) reader.Length;
				for( int i = 0; i < count; ++i ) {
					object key = Unpack(reader);
					object val = Unpack(reader);
					// Add is used, so a duplicate key in the input throws ArgumentException and a
					// nil key throws ArgumentNullException. Byte array keys compare by reference,
					// so they never count as duplicates.
					dict.Add(key, val);
				}
				return dict;
			default:
				// Any type prefix not handled above raises FormatException.
				throw new FormatException();
			}
		}

	}
}
