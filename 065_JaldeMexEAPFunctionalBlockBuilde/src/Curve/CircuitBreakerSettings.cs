/*
 * Holds circuit-breaker trip settings for data-contract serialization. There are three protection
 * stages: thermal (long threshold and delay), magnetic (short threshold and delay, plus an I2T
 * flag) and instantaneous. Each stage has an inhibit flag that starts false, and its numbers start
 * at 0. ThermalFragments and Others are free-form and start null. The Others class fills the
 * Others slot with a threshold marker whose IsApplicable is false.
 */
using System.Runtime.Serialization; 

namespace JaldeMex.EAP.FunctionalBlockBuilder.Curve
{
    /// <summary>
    /// IsApplicable is implemented explicitly, so it can only be reached through the
    /// InstantaneousIInstantaneousThreshold interface. The class has no DataMember, so the flag is
    /// not part of its serialized contract.
    /// </summary>
    [DataContract]
    public class Others : InstantaneousIInstantaneousThreshold
    {
        bool InstantaneousIInstantaneousThreshold.IsApplicable
        {
            get; set;
        }

        public Others()
        {
            ((InstantaneousIInstantaneousThreshold)this).IsApplicable = false;
        }
 
    }

    /// <summary>
    /// Only the properties carry DataMember, so the serialized member names are the property names.
    /// Renaming a property changes the wire format, while renaming a backing field does not.
    /// </summary>
    [DataContract]
    public class CircuitBreakerSettings
    {

        bool _thermalIsInhibited = false;
        double _thermalILongThreshold = 0;
        double _thermalTLongDelay = 0;
        string _thermalFragments;

        bool _magneticIsInhibited = false;
        bool _magneticI2T = false;
        double _magneticIShortThreshold = 0;
        double _magneticTShortDelay = 0;
     
        bool _instantaneousIsInhibited = false;
        double _instantaneousIInstantaneousThreshold = 0;
        double _instantaneousTInstantaneousDelay = 0;
        /// <summary>
        /// This field is typed object, so the serializer must be able to resolve whatever concrete
        /// type is stored here, such as the Others class.
        /// </summary>
        private object _others;

        [DataMember]
        public double ThermalILongThreshold
        {
            get { return _thermalILongThreshold; }
            set
            {
                _thermalILongThreshold = value;
            }
        }

        [DataMember]
        public double ThermalTLongDelay
        {
            get
            {
                return _thermalTLongDelay;
            }

            set
            {
                _thermalTLongDelay = value;
            }
        }


        [DataMember]
        public double MagneticIShortThreshold
        {
            get
            {
                return _magneticIShortThreshold;
            }

            set
            {
                _magneticIShortThreshold = value;
            }
        }

        /// <summary>
        /// The property is named MagneticIsI2T, while its field is _magneticI2T. The serialized
        /// name follows the property.
        /// </summary>
        [DataMember]
        public bool MagneticIsI2T
        {
            get
            {
                return _magneticI2T;
            }

            set
            {
                _magneticI2T = value;
            }
        }

        [DataMember]
        public double MagneticTShortDelay
        {
            get
            {
                return _magneticTShortDelay;
            }

            set
            {
                _magneticTShortDelay = value;
            }
        }



        [DataMember]
        public double InstantaneousIInstantaneousThreshold
        {
            get
            {
                return _instantaneousIInstantaneousThreshold;
            }

            set
            {
                _instantaneousIInstantaneousThreshold = value;
            }
        }


        [DataMember]
        public double InstantaneousTInstantaneousDelay
        {
            get
            {
                return _instantaneousTInstantaneousDelay;
            }

            set
            {
                _instantaneousTInstantaneousDelay = value;
            }
        }

        [DataMember]
        public bool ThermalIsInhibited
        {
            get { return _thermalIsInhibited; }
            set { _thermalIsInhibited = value; }
        }


        [DataMember]
        public bool MagneticIsInhibited { get
            {
                return _magneticIsInhibited;
            }
            set
            {
                _magneticIsInhibited = value;
            }
        }

        [DataMember]
        public bool InstantaneousIsInhibited
        {
            get
            {
                return _instantaneousIsInhibited;
            }

            set
            {
                _instantaneousIsInhibited = value;
            }
        }

        [DataMember]
        public string ThermalFragments
        {
            get
            {
                return _thermalFragments;
            }

            set
            {
                _thermalFragments = value;
            }
        }

        [DataMember]
        public object Others
        {
            get
            {
                return _others;
            }

            set
            {
                _others = value;
            }
        }
    }
 

    

}
