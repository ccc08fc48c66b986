/*
 * Builds a FEWS PI-XML document from a TimeSerieCollection. The root TimeSeries element, version
 * 1.2, holds the collection's time zone and then one series element per series. Each series
 * element holds a header with type, location, parameter, time step, start and end, missing value
 * and units, followed by one event element per entry. All elements are in the PI namespace, which
 * TimeSerieCollection.LoadFromFile also uses when it reads such files back.
 */
namespace Quarovan.Dam.Data.Assemblers
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Turns time series into FEWS PI-XML.
    /// </summary>
    public class TimeSeriesAssembler
    {
        /// <summary>
        /// The namespace of FEWS PI-XML.
        /// </summary>
        internal static readonly XNamespace PiNamespace = "http://www.wldelft.nl/fews/PI";

        /// <summary>
        /// Creates the FEWS PI-XML document of the collection.
        /// </summary>
        public XDocument CreateDataTransferDocument(TimeSerieCollection timeSerieCollection)
        {
            // XElement enumerates the Select sequences while it is constructed, so the document is
            // complete on return. A null collection fails at once on its TimeZone.
            return new XDocument(new XElement(
                PiNamespace + "TimeSeries",
                new XAttribute("version", "1.2"),
                new XElement(PiNamespace + "timeZone", timeSerieCollection.TimeZone),
                timeSerieCollection.Series.Select(timeSerie => new XElement(
                    PiNamespace + "series",
                    new XElement(
                        PiNamespace + "header",
                        new XElement(PiNamespace + "type", timeSerie.Type),
                        new XElement(PiNamespace + "locationId", timeSerie.LocationId),
                        new XElement(PiNamespace + "parameterId", timeSerie.ParameterId),
                        new XElement(PiNamespace + "timeStep", new XAttribute("unit", timeSerie.TimeStepUnit), new XAttribute("multiplier", timeSerie.TimeStepMultiplier)),
                        CreateDateTimeElement("startDate", timeSerie.StartDateTime),
                        CreateDateTimeElement("endDate", timeSerie.EndDateTime),
                        new XElement(PiNamespace + "missVal", timeSerie.MissVal),
                        new XElement(PiNamespace + "units", timeSerie.Units)),
                    timeSerie.Entries.Select(entry => CreateDateTimeElement(
                        "event", entry.DateTime, new XAttribute("value", entry.Value), new XAttribute("flag", entry.Flag)))))));
        }

        /// <summary>
        /// Splits a DateTime into date and time attributes and appends any extra content after
        /// them. For example, 4 March 2010 13:05:00 gives date="2010-03-04" and time="13:05:00". HH
        /// is the 24-hour clock, fractions of a second are dropped, and the invariant culture keeps
        /// the digits and separators the same on every machine. Event elements pass their value and
        /// flag attributes as content.
        /// </summary>
        private static XElement CreateDateTimeElement(string name, DateTime dateTime, params object[] content)
        {
            return new XElement(
                PiNamespace + name,
                new XAttribute("date", dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                new XAttribute("time", dateTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture)),
                content);
        }
    }
}
