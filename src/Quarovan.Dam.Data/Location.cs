namespace Quarovan.Dam.Data
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// A location along the dike, fed by its own water-level series or by those of its sensors.
    /// </summary>
    public class Location
    {
        private readonly List<string> sensors = new List<string>();

        public string Name { get; set; }

        public double DikeTopLevel { get; set; }

        public double PolderLevel { get; set; }

        public MStabZonesType StabilityZoneType { get; set; }

        /// <summary>
        /// Gets the names of the location's sensors.
        /// </summary>
        [XmlArrayItem("Sensor")]
        public List<string> Sensors
        {
            get { return this.sensors; }
        }
    }

    public class DamJob
    {
        /// <summary>
        /// Gets or sets a value indicating whether the job is calculated.
        /// </summary>
        public bool Run { get; set; }
    }

    public class LocationJob : DamJob
    {
        public Location Location { get; set; }
    }
}
