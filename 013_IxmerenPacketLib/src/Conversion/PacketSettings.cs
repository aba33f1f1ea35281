/*
 * Holds free-form string settings for a manifest; disposing drops the dictionary, leaving Values
 * null afterwards.
 */
using System;
using System.Collections.Generic;

namespace Ixmeren.PacketLib.Conversion
{
  public class PacketSettings : IDisposable
  {
    public Dictionary<string, string> Values { get; private set; }
    public PacketSettings()
    {
      Values = new Dictionary<string, string>();
    }
    public void Dispose()
    {
      Values = null;
    }
  }
}
