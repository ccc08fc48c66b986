namespace Quarovan.Dam.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Quarovan.Dam.Data.Assemblers;

    /// <summary>
    /// The time series of a FEWS PI-XML file.
    /// </summary>
    public class TimeSerieCollection
    {
        public TimeSerieCollection()
        {
            this.Series = new List<TimeSerie>();
        }

        /// <summary>
        /// Gets or sets the time zone, in hours from GMT.
        /// </summary>
        public double TimeZone { get; set; }

        public List<TimeSerie> Series { get; private set; }

        /// <summary>
        /// Reads the time series from a FEWS PI-XML file.
        /// </summary>
        public static TimeSerieCollection LoadFromFile(FileInfo file)
        {
            var pi = TimeSeriesAssembler.PiNamespace;
            var root = XDocument.Load(file.FullName).Root;
            var collection = new TimeSerieCollection { TimeZone = (double?)root.Element(pi + "timeZone") ?? 0 };
            foreach (var series in root.Elements(pi + "series"))
            {
                var header = series.Element(pi + "header");
                var timeStep = header.Element(pi + "timeStep");
                var timeSerie = new TimeSerie
                    {
                        Type = (string)header.Element(pi + "type"),
                        LocationId = (string)header.Element(pi + "locationId"),
                        ParameterId = (string)header.Element(pi + "parameterId"),
                        TimeStepUnit = (string)timeStep.Attribute("unit"),
                        TimeStepMultiplier = (int?)timeStep.Attribute("multiplier") ?? 0,
                        StartDateTime = ReadDateTime(header.Element(pi + "startDate")),
                        EndDateTime = ReadDateTime(header.Element(pi + "endDate")),
                        MissVal = (double)header.Element(pi + "missVal"),
                        Units = (string)header.Element(pi + "units")
                    };
                timeSerie.Entries.AddRange(series.Elements(pi + "event").Select(e => new TimeSerieEntry
                    {
                        DateTime = ReadDateTime(e),
                        Value = (double)e.Attribute("value"),
                        Flag = (int?)e.Attribute("flag") ?? 0
                    }));
                collection.Series.Add(timeSerie);
            }

            return collection;
        }

        /// <summary>
        /// Gets a copy with its own list of the same series.
        /// </summary>
        public TimeSerieCollection GetShallowCopy()
        {
            var copy = new TimeSerieCollection { TimeZone = this.TimeZone };
            copy.Series.AddRange(this.Series);
            return copy;
        }

        private static DateTime ReadDateTime(XElement element)
        {
            return DateTime.ParseExact(
                element.Attribute("date").Value + " " + element.Attribute("time").Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// One time series: its header and its events.
    /// </summary>
    public class TimeSerie
    {
        public TimeSerie()
        {
            this.Entries = new List<TimeSerieEntry>();
        }

        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the location or sensor of the series.
        /// </summary>
        public string LocationId { get; set; }

        public string ParameterId { get; set; }

        public string TimeStepUnit { get; set; }

        public int TimeStepMultiplier { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        /// <summary>
        /// Gets or sets the value that marks a missing value.
        /// </summary>
        public double MissVal { get; set; }

        public string Units { get; set; }

        public List<TimeSerieEntry> Entries { get; private set; }
    }

    /// <summary>
    /// One event of a time series.
    /// </summary>
    public class TimeSerieEntry
    {
        public DateTime DateTime { get; set; }

        public double Value { get; set; }

        public int Flag { get; set; }
    }
}
