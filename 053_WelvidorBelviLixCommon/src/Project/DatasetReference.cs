/*
 * Identifies a dataset either by a file path or, for a Revit document, by a gbXML document id
 * paired with a file name, and is serialized through data contracts. The constructor keeps the raw
 * string and splits it into Identifier and Name. Equality and hashing use only IsFileBased and
 * Identifier, compared case-insensitively, so equal references hash alike.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Common.Project
{
    [DataContract()]
    public class DatasetReference : IEquatable<DatasetReference>
    {
        public DatasetReference(bool file, string reference)
        {
            // Only a file-based reference must carry a non-empty string; a non-file reference may
            // be built from an empty one.
            if (file && string.IsNullOrEmpty(reference))
            {
                throw new InvalidOperationException("Path/reference must be provided for file based reference.");
            }

            // This must be set before SetReferenceInfo, which branches on it.
            IsFileBased = file;

            SetReferenceInfo(reference);
        }

        private DatasetReference()
        {
        }

        /// <summary>
        /// Each access returns a new instance, and its Name and ReferenceString stay null.
        /// </summary>
        public static DatasetReference UnSet => new DatasetReference { IsFileBased = true, Identifier = String.Empty }; 

        [DataMember()]
        public bool IsFileBased { get; private set; }

        [DataMember()]
        public string Name { get; private set; }

        [DataMember()]
        public string Identifier { get; private set; }

        [DataMember()]
        public string ReferenceString { get; private set; }

        public bool IsUnset
        {
            get { return IsFileBased && string.IsNullOrEmpty(Identifier); }
        }

        public static DatasetReference GetDatasetReference(Autodesk.Revit.DB.Document doc, bool isLinked)
        {
            if (!isLinked)
            {
                // The constructor leaves Name empty for an empty string, so the initializer then
                // sets it to the document's file name.
                return new DatasetReference(false, string.Empty) { Name = doc.FileName() };
            }
            
            // The "id;name" form is what SetReferenceInfo splits at the first semicolon.
            var st = ExportUtils.GetGBXMLDocumentId(doc) + ";" + doc.FileName();
            return new DatasetReference(false, st);
        }

        public bool Equals(DatasetReference other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return IsFileBased == other.IsFileBased && Identifier.Equals(other.Identifier, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((DatasetReference)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = IsFileBased.GetHashCode();
                // Identifier uses the same case-insensitive comparer as Equals, so references that
                // differ only in case get equal hashes.
                hashCode = (hashCode * 397) ^ (Identifier != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Identifier) : 0);
                return hashCode;
            }
        }

        private void SetReferenceInfo(string refString)
        {
            ReferenceString = refString;

            if (IsFileBased)
            {
                //File name and file path
                Name = Identifier = refString;
            }
            else
            {
                // For example, "abc;Model.rvt" gives index 3, Identifier "abc" and Name
                // "Model.rvt"; any later semicolons stay in Name.
                int index = refString.IndexOf(';');
                if (index != -1)
                {
                    Identifier = refString.Substring(0, index);
                    Name = refString.Substring(index + 1, refString.Length - index - 1);
                }
                else
                {
                    // Without a separator the whole string becomes the identifier.
                    Identifier = refString;
                    Name = String.Empty;
                }
            }
        }
    }
}
