namespace Communication.Base.DiscoveringServices
{
    /// <summary>
    /// As a record, equality compares every field, the port address included, so a device equals
    /// NoDevice only when all its fields match it.
    /// </summary>
    public record DiscoveredDevice
    {
        /// <summary>
        /// Gets a <see cref="DiscoveredDevice"/> instance representing no device was found.
        /// </summary>
        public static readonly DiscoveredDevice NoDevice = new(string.Empty);

        private readonly string deviceAddress;
        private readonly string deviceName;

        //we need a location to hold the port address
        private readonly string portAddress;

        public DiscoveredDevice(string address, string name)
        {
            this.deviceAddress = address;
            this.deviceName = name;
        }

        public DiscoveredDevice(string address)
        {
            this.deviceAddress = address;
            this.deviceName = null;
        }

        /// <summary>
        /// Represents the Device Address of the discovered device.
        /// </summary>
        /// <remarks>It should be immutable.</remarks>
        public string Address
        {
            get
            {
                return this.deviceAddress;
            }
        }

        //device name
        public string Name
        {
            get
            {
                return this.deviceName;
            }
        }

        public string DebugPortAddress
        {
            get { return this.portAddress; }
            // Neither constructor sets this, so it stays null unless given in an initializer or
            // with expression.
            init { this.portAddress = value; }
        }

        public override string ToString()
        {
            // A null or empty name gives the bare address; address "A1" with name "Pod" gives "A1
            // (Pod)".
            if (string.IsNullOrEmpty(Name))
            {
                return Address;
            }
            else
            {
                return $"{Address} ({Name})";
            }
        }
    }
}
