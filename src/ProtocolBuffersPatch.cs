using System;
using System.Collections.Generic;
using Google.ProtocolBuffers;

/// <summary>
/// Writes the repeated enum fields of the generated messages: one tagged varint per element
/// (unpacked), as their CalcSerializedSize counts them and as ReadEnumArray reads them back.
/// </summary>
public static class ProtocolBuffersPatch
{
  public static void WriteEnumArray<T>(CodedOutputStream output, int fieldNumber, IEnumerable<T> list) where T : struct, Enum
  {
    foreach (var element in list) {
      output.WriteEnum(fieldNumber, Convert.ToInt32(element), element);
    }
  }
}
