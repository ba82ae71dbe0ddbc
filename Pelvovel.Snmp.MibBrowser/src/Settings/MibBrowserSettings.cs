/*
 * Holds the SNMP and MIB-browsing options and fills them from the application's appSettings as
 * soon as an instance is constructed, using built-in constants for any key that is absent. The
 * properties are plain field wrappers with no validation, so the settings window can edit them
 * directly. CopyTo lets one instance snapshot or restore another. Because the constructor always
 * reads the configuration first, a new instance made only as a copy target is loaded and then
 * overwritten.
 */
using System;
using System.Configuration;
using Pelvovel.Snmp;
using log4net;

namespace Pelvovel.Snmp.MibBrowser.Settings
{
    public class MibBrowserSettings
    {
        /// <summary>
        /// A logger shared by all instances; it is only written to when reading the configuration
        /// throws.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(MibBrowserSettings));


        private const string DEFAULT_READ_COMMUNITY = "public";
        private const string DEFAULT_WRITE_COMMUNITY = "private";
        /// <summary>
        /// This is in milliseconds, matching the SnmpTimeoutMS key read in LoadSettings.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 5000;
        private const SnmpVersion DEFAULT_VERSION = SnmpVersion.V2;
        private const string DEFAULT_MIB = "IF-MIB";
        private const string DEFAULT_REPO = @"C:\";

        // Filter a search to the 'First Usable' default.
        // *mib* enables the * to skip past extensions
        private const string DEFAULT_SEARCH_STRING = "MIB files (*.mib;*.my;*mib*.*) |*.mib;*.my;*mib*.*";

        private string _readCommunity;
        private string _writeCommunity;
        private SnmpVersion _snmpVersion;
        private int _snmpTimeout;
        private string _defaultMib;

        private string _mibRepository;

        private string _mibSearchFilter;

        public string ReadCommunity
        {
            get { return _readCommunity; }
            set { _readCommunity = value; }
        }

        public string WriteCommunity
        {
            get { return _writeCommunity; }
            set { _writeCommunity = value; }
        }

        public SnmpVersion SnmpVersion
        {
            get { return _snmpVersion; }
            set { _snmpVersion = value; }
        }

        public int Timeout
        {
            get { return _snmpTimeout; }
            set { _snmpTimeout = value; }
        }

        public string DefaultMib
        {
            get { return _defaultMib; }
            set { _defaultMib = value; }
        }

        public string MibRepository
        {
            get { return _mibRepository; }
            set { _mibRepository = value; }
        }

        public string MibSearchFilter
        {
            get { return _mibSearchFilter; }
            set { _mibSearchFilter = value; }
        }

        /// <summary>
        /// Every instance starts fully populated, because loading happens here rather than on first
        /// use.
        /// </summary>
        public MibBrowserSettings()
        {
            LoadSettings();
        }

        /// <summary>
        /// Copies every setting into target, so the settings window can keep a backup and restore
        /// it on Cancel.
        /// </summary>
        public void CopyTo(MibBrowserSettings target)
        {
            // All seven settings are copied one by one, so a new property must be added here too
            // or Cancel in the settings window will not restore it.
            target.ReadCommunity = this.ReadCommunity;
            target.WriteCommunity = this.WriteCommunity;
            target.SnmpVersion = this.SnmpVersion;
            target.Timeout = this.Timeout;
            target.DefaultMib = this.DefaultMib;
            target.MibRepository = this.MibRepository;
            target.MibSearchFilter = this.MibSearchFilter;
        }

        /// <summary>
        /// For the string keys only a missing key (null) falls back to its constant; a key that is
        /// present but empty keeps the empty string.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                this.ReadCommunity = ConfigurationSettings.AppSettings["ReadCommunity"];
                if (this.ReadCommunity == null)
                    this.ReadCommunity = DEFAULT_READ_COMMUNITY;

                this.WriteCommunity = ConfigurationSettings.AppSettings["WriteCommunity"];
                if (this.WriteCommunity == null)
                    this.WriteCommunity = DEFAULT_WRITE_COMMUNITY;

                string timeout = ConfigurationSettings.AppSettings["SnmpTimeoutMS"];
                int timeoutVal;
                // The value must be present, not "0" and parse as an int. For example, "3000"
                // gives 3000, while "0", "" or "abc" all give 5000.
                if(timeout != null && timeout != string.Empty  && timeout != "0" && int.TryParse(timeout, out timeoutVal))
                {
                    this.Timeout = timeoutVal;
                }
                else
                {
                    this.Timeout = DEFAULT_TIMEOUT;
                }

                string version = ConfigurationSettings.AppSettings["SnmpVersion"];
                // V2 is set first and only "v1" or "v3" (any letter case, through ToLower)
                // override it. For example, "V3" gives V3, while "v2c" or "foo" stay V2.
                this.SnmpVersion = DEFAULT_VERSION;
                if (version != null && version != string.Empty)
                {
                if (version.ToLower() == "v1")
                    this.SnmpVersion = SnmpVersion.V1;
                else if (version.ToLower() == "v3")
                    this.SnmpVersion = SnmpVersion.V3;
                }

                this.DefaultMib = ConfigurationSettings.AppSettings["DefaultMib"];
                if (this.DefaultMib == null)
                    this.DefaultMib = DEFAULT_MIB;

                // Default to using the Config file to get the mib dir. 
                // Override with "Mibs" dir in assembly loc if it exists
                string mibDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // For example, an assembly in C:\App gives C:\App\Mibs.
                mibDir = System.IO.Path.Combine(mibDir, "Mibs");
                string configMibDir = ConfigurationSettings.AppSettings["DesignTimeMibDirectory"];
                // The Mibs folder beside the assembly takes priority over the configured
                // directory, and C:\ is used when neither exists. A missing DesignTimeMibDirectory
                // key gives null, for which Directory.Exists returns false.
                if (System.IO.Directory.Exists(mibDir))
                    this.MibRepository = mibDir;
                else
                    if (System.IO.Directory.Exists(configMibDir))
                        this.MibRepository = configMibDir;
                    else
                        this.MibRepository = DEFAULT_REPO;

                this.MibSearchFilter = ConfigurationSettings.AppSettings["MibSearchFilter"];
                if (this.MibSearchFilter == null)
                    this.MibSearchFilter = DEFAULT_SEARCH_STRING;
            }
            catch
            {
                // Any exception in the block above resets every setting to its constant, including
                // the values that were already read successfully.
                _log.Error("Could not read config file for default settings.  Using constants instead");

                this.ReadCommunity = DEFAULT_READ_COMMUNITY;
                this.WriteCommunity = DEFAULT_WRITE_COMMUNITY;
                this.Timeout = DEFAULT_TIMEOUT;
                this.SnmpVersion = DEFAULT_VERSION;
                this.DefaultMib = DEFAULT_MIB;

                this.MibRepository = DEFAULT_REPO;

                this.MibSearchFilter = DEFAULT_SEARCH_STRING;
            }
        }
    }
}
