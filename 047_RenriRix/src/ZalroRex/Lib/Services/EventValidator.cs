/*
 * Checks telemetry events against a limit on the number of attributes and a byte limit on string
 * attributes. The constructor uses reflection to find each private instance method whose name
 * starts with Validate and binds it to this instance as a predicate, so adding such a method adds
 * a check. ValidateEvent runs the checks with All and stops at the first false. Both checks shown
 * return true or throw ArgumentException on a violation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;

namespace ZalroRex.Lib.Services
{
    internal class EventValidator : IEventValidator
    {
        private readonly List<Predicate<TelemetryEvent>> _validators;

        public int AttributeCount { get; }
        public int MaxStringSize { get; }

        /// <summary>
        /// The defaults allow 4000 UTF-8 bytes per string and 200 attributes.
        /// </summary>
        public EventValidator(int maxStringSize = 4_000, int attributeCount = 200)
        {
            this.MaxStringSize = maxStringSize;
            this.AttributeCount = attributeCount;


            // A new Validate-prefixed private method must take one TelemetryEvent and return bool,
            // or CreateDelegate throws in the constructor.
            var validateMethods = this.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where(m => m.IsPrivate && m.Name.StartsWith("Validate")).ToList();
            this._validators = validateMethods.Where(m => m.IsPrivate && m.Name.StartsWith("Validate")).Select(m => (Predicate<TelemetryEvent>)Delegate.CreateDelegate(typeof(Predicate<TelemetryEvent>), this, m)).ToList();
        }

        public bool ValidateEvent(TelemetryEvent telemetryEvent)
        {
            return _validators.All(v => v(telemetryEvent));
        }

        private bool ValidateAttributeCount(TelemetryEvent telemetryEvent)
        {
            // Counts the entries of a dictionary Data object; otherwise counts the public properties of
            // the Data object's runtime type, so an anonymous type with 3 members counts as 3.
            var attributeCount = telemetryEvent.Data is System.Collections.IDictionary dataDict ? dataDict.Count : telemetryEvent.Data.GetType().GetProperties().Count();
            // A count equal to the limit passes; with the default limit, 201 attributes throws.
            if (attributeCount > AttributeCount)
            {
                throw new ArgumentException($"Too many ({attributeCount}) attributes defined in data, only {AttributeCount} can be assigned");
            }

            return true;
        }

        private bool ValidateAttributeSize(TelemetryEvent telemetryEvent)
        {
            // Only string values are measured; for non-dictionary data a null string property makes ToString throw.
            if (telemetryEvent.Data is System.Collections.IDictionary dataDict)
            {
                foreach (System.Collections.DictionaryEntry entry in dataDict)
                {
                    // For example, 3000 two-byte characters make 6000 bytes, which fails the
                    // default limit of 4000.
                    if (entry.Value is string s && Encoding.UTF8.GetByteCount(s) > this.MaxStringSize)
                    {
                        throw new ArgumentException($"Max size for a string attribute is {MaxStringSize}B, {entry.Key} is {Encoding.UTF8.GetByteCount(s)}B");
                    }
                }

                return true;
            }

            // Reads each public string property of the data object and picks the first whose UTF-8
            // byte count exceeds the limit.
            var tooLargeString = telemetryEvent.Data.GetType().GetProperties().Where(p => p.PropertyType == typeof(string)).FirstOrDefault(p => Encoding.UTF8.GetByteCount(p.GetValue(telemetryEvent.Data, null).ToString()) > this.MaxStringSize);
            if (tooLargeString != null)
            {
                throw new ArgumentException($"Max size for a string attribute is {MaxStringSize}B, {tooLargeString.Name} is {Encoding.UTF8.GetByteCount(tooLargeString.GetValue(telemetryEvent.Data, null).ToString())}B");
            }

            return true;
        }
    }
}
