/*
 * An Entry whose string ID is an eight-digit, zero-padded number, which IDNumber reads and writes
 * as an int.
 */
using System;

namespace RenriRix.Utils.QPD.Data
{
    public class Group : Entry
    {
        public const int MaxGroupIdNumber = 99999999;
        public const int MaxValidGroupIdNumber = 99999999;
        public const int MinGroupIdNumber = 0;
        public const int MinValidGroupIdNumber = 1; // Getting data from the group with ID 0 seems to crash the client.
                                                    // Setting the ID to a value bigger than 99.999.999 results in an invalid ID

        public int IDNumber
        {
            get
            {
                // Parses the stored string, so an ID set directly through Entry.ID to non-digits
                // makes this throw.
                return int.Parse(ID);
            }
            set
            {
                // Accepts 1 through 99999999; zero and negative values are rejected.
                if (value > MaxGroupIdNumber || value <= MinGroupIdNumber)
                {
                    throw new System.ArgumentException($"The group ID number is out of bounds [{MinGroupIdNumber},{MaxGroupIdNumber}]");
                }
                ID = FormatID(value);
            }
        }

        public Group(int id) : this(4673584u, id)
        {
        }

        public Group(uint cid, int id) : this(cid, ecid.GetClassName(cid), id)
        {
        }

        /// <summary>
        /// The constructors format id directly, without the range check that IDNumber applies.
        /// </summary>
        public Group(uint classId, string className, int id) : base(classId, className, FormatID(id))
        {
        }


        public static string FormatID(int id)
        {
            // A negative int wraps when cast to uint, e.g. -1 becomes "4294967295".
            return FormatID((uint)id);
        }

        public static string FormatID(uint id)
        {
            // D8 pads to at least eight digits, so 42 becomes "00000042".
            return id.ToString("D8");
        }
    }
}
