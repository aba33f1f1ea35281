/*
 * Beacon kinds; a value's name prefixes and filters the broadcast text.
 */
namespace Ixmeren.Discovery
{
    public enum BeaconType
    {
        PacketStore
    }
}
