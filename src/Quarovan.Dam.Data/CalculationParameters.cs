namespace Quarovan.Dam.Data
{
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// The calculation parameters file: which modules run, and the stability parameters.
    /// </summary>
    public class CalculationParameters
    {
        public CalculationParameters()
        {
            this.CalculationModules = new CalculationModules();
            this.MStabParameters = new MStabParameters();
        }

        public CalculationModules CalculationModules { get; set; }

        public MStabParameters MStabParameters { get; set; }

        /// <summary>
        /// Reads the parameters from an XML file.
        /// </summary>
        public static CalculationParameters LoadFromFile(FileInfo file)
        {
            using (var stream = file.OpenRead())
            {
                return (CalculationParameters)new XmlSerializer(typeof(CalculationParameters)).Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// The modules to run.
    /// </summary>
    public class CalculationModules
    {
        public bool StabilityInside { get; set; }

        public bool StabilityOutside { get; set; }

        public bool PipingBligh { get; set; }

        public bool PipingSellmeijer { get; set; }

        public bool PipingWti { get; set; }
    }
}
