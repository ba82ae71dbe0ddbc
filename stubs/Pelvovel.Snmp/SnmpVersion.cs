// Stands in for the maker's SNMP library, which no registry serves.
namespace Pelvovel.Snmp
{
    public enum SnmpVersion
    {
        V1,
        V2,
        V3
    }
}
