/*
 * Plain data holders for batch arrangement settings, with no checks on any value. SHArrayData
 * carries an offset, a count and a flag, all fixed at construction but writable through
 * properties. SHBatchArrangeData gathers distances, lengths, sizes, a selected way, a fixed-space
 * flag and three system codes, filled by its constructors and grouped setters. Each m_-named
 * property reads and writes the same field as the matching setter, so either route can be used.
 */
namespace BrabeRex
{
    public class SHArrayData
    {

        private double m_offset;

        /// <summary>
        /// The count is a ushort, so it ranges from 0 to 65535 and an int argument needs an
        /// explicit cast.
        /// </summary>
        private ushort m_num;

        private bool m_acrossFittingsFlag;

        /// <summary>
        /// Arguments are taken in the order offset, count, flag; nothing is range-checked, so a
        /// negative offset is stored as given.
        /// </summary>
        public SHArrayData(double offset, ushort num,bool acrossFittingsFlag)
        {
            this.m_offset = offset;
            this.m_num = num;
            this.m_acrossFittingsFlag = acrossFittingsFlag;
        }

        public double Offset { get => m_offset; set => m_offset = value; }
        public ushort Num { get => m_num; set => m_num = value; }
        public bool AcrossFittingsFlag { get => m_acrossFittingsFlag; set => m_acrossFittingsFlag = value; }
    }

    public class SHBatchArrangeData
    {
        /// <summary>
        /// Only this constructor marks the schema system and material as -1; every other field
        /// keeps its default of 0 or false.
        /// </summary>
        public SHBatchArrangeData()
        {
            _ischemaSystem = _imaterial = -1;
        }

        /// <summary>
        /// Sets only the six distance and length values; the schema system and material stay 0
        /// here, not -1 as with the parameterless constructor, and the size, way and flag fields
        /// stay at their defaults.
        /// </summary>
        public SHBatchArrangeData(double dFixedDistance, double dDisToPipeStart, double dLengthDevAccess, double dLengthPipeFitting, double dLengthStartEnd, double dLengthConnecter)
        {
            _dFixedDistance = dFixedDistance;
            _dDisToPipeStart = dDisToPipeStart;
            _dLengthDevAccess = dLengthDevAccess;
            _dLengthPipeFitting = dLengthPipeFitting;
            _dLengthStartEnd = dLengthStartEnd;
            _dLengthConnecter = dLengthConnecter;
        }

        /// <summary>
        /// Writes the three size values together, overwriting any earlier call.
        /// </summary>
        public void SetSettingData(double dLength, double dWidth, double dAcceWidth)
        {
            _dLength = dLength;
            _dWidth = dWidth;
            _dAcceWidth = dAcceWidth;
        }

        public void SetSelectedWay(int iSelectedWay)
        {
            _iSelectedWay = iSelectedWay;
        }

        public void SetIsFixedSpace(bool IsFixedSpace)
        {
            _IsFixedSpace = IsFixedSpace;
        }

        /// <summary>
        /// Overwrites all three system codes at once, including the -1 defaults.
        /// </summary>
        public void SetSystemImformation(int imepSystem, int ischemaSystem, int imaterial)
        {
            _imepSystem = imepSystem;
            _ischemaSystem = ischemaSystem;
            _imaterial = imaterial;
        }

        private int _imepSystem;

        private int _ischemaSystem;

        private int _imaterial;

        private int _iSelectedWay;

        private bool _IsFixedSpace;

        private double _dFixedDistance;
        private double _dDisToPipeStart;
        private double _dLengthDevAccess;
        private double _dLengthPipeFitting;
        private double _dLengthStartEnd;
        private double _dLengthConnecter;
        private double _dLength;
        private double _dWidth;
        private double _dAcceWidth;

        public int m_imepSystem { get => _imepSystem; set => _imepSystem = value; }
        public int m_ischemaSystem { get => _ischemaSystem; set => _ischemaSystem = value; }
        public int m_imaterial { get => _imaterial; set => _imaterial = value; }
        public int m_iSelectedWay { get => _iSelectedWay; set => _iSelectedWay = value; }
        public bool m_IsFixedSpace { get => _IsFixedSpace; set => _IsFixedSpace = value; }
        public double m_dFixedDistance { get => _dFixedDistance; set => _dFixedDistance = value; }
        public double m_dDisToPipeStart { get => _dDisToPipeStart; set => _dDisToPipeStart = value; }
        public double m_dLengthDevAccess { get => _dLengthDevAccess; set => _dLengthDevAccess = value; }
        public double m_dLengthPipeFitting { get => _dLengthPipeFitting; set => _dLengthPipeFitting = value; }
        public double m_dLengthStartEnd { get => _dLengthStartEnd; set => _dLengthStartEnd = value; }
        public double m_dLengthConnecter { get => _dLengthConnecter; set => _dLengthConnecter = value; }
        public double m_dLength { get => _dLength; set => _dLength = value; }
        public double m_dWidth { get => _dWidth; set => _dWidth = value; }
        public double m_dAcceWidth { get => _dAcceWidth; set => _dAcceWidth = value; }
    }
}
