// Stands in for the maker's SNMP library, which no registry serves.
namespace Pelvovel.Snmp
{
    /// <summary>
    /// One variable of a walk: its OID in dotted numbers, the SNMP type name of its value and the
    /// value as text.
    /// </summary>
    public class Variable
    {
        private readonly string _oid;
        private readonly string _type;
        private readonly string _value;

        public Variable(string oid, string type, string value)
        {
            _oid = oid;
            _type = type;
            _value = value;
        }

        public string Oid
        {
            get { return _oid; }
        }

        public string Type
        {
            get { return _type; }
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
