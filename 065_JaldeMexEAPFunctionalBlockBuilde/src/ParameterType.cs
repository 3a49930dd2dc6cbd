/*
 * Groups per-topic parameter indexes as nested enums, each numbered from 0 in its own scope, so Vr
 * is 0 in NetSource, NetPowerTransformer and NetLvNetworkFeeder without any clash.
 */
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public static class ParameterType
    {
        public enum Application
        {
            LVSource = 0,
            MVSource = 1,
            GeneratorSource = 2,
            PassiveLoad = 3,
            SocketLoad = 4,
            MotorLoad = 5,
            /// <summary>
            /// Unknown is 6, not 0, so a default Application reads as LVSource.
            /// </summary>
            Unknown = 6
        }

        public enum NetSource
        {
            Vr = 0,
            Sk3max = 1,
            Sk3min = 2
        }

        public enum NetPowerTransformer
        {
            Vr = 0,
            Insulation = 1
        }

        public enum NetCable
        {
            LiveConductorType = 0,
            PhaseConductorCore =1,
            NeutralConductorCore = 2,
            PEConductorCore =3,
            Insulation =4,
            Length =5
        }

        public enum LoadTable
        {
            ConnectionType = 0,
            Enclosure = 1,
            Availability = 2,
            Location = 3,
            /// <summary>
            /// LoadTable.Application (4) is a member name and is distinct from the nested
            /// Application enum.
            /// </summary>
            Application = 4,
            ApplicationType = 5
        }

        public enum NetLoad
        {
            CosPhiRated = 0,
            Ku = 1,
            Pr = 2,
            LoadsNumber = 3,
            Polarity = 4
        }

        public enum NetLvNetworkFeeder
        {
            Vr = 0,
            Ik3max = 1,
            Ik1min = 2,
            If = 3,
            CosPhiShortCircuit = 4,
            VoltageDropPercentage = 5
            
        }
    }
}
