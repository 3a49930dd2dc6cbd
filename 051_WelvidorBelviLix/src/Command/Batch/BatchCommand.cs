/*
 * A serializable batch command record carrying a global id, a title and comments. Equality and
 * hashing use only the global id, so two instances with different titles but the same GlobalId are
 * equal.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command.Batch
{
	[DataContract]
	public class BatchCommand : IBatchable, IGlobalBatchItem, IEquatable<BatchCommand>
	{
		public BatchCommand()
		{
			GlobalId = Guid.Empty;
			Title = string.Empty;
			Comments = string.Empty;
		}

		public BatchCommand(IBatchable other)
		{
			GlobalId = other.GlobalId;
			Title = other.Title;
			Comments = other.Comments;
		}

		public BatchCommand(Guid globalId, string title, string comments)
		{
			GlobalId = globalId;
			Title = title;
			Comments = comments;
		}

		[XmlAttribute]
		[DataMember]
		public Guid GlobalId { get; set; }

		[XmlAttribute]
		[DataMember]
		public string Title { get; set; }

		[DataMember]
		public string Comments { get; set; }

		/// <summary>
		/// Follows the XmlSerializer ShouldSerialize naming pattern, so Comments is left out of XML
		/// output when it is null or empty.
		/// </summary>
		public bool ShouldSerializeComments()
		{
			return !string.IsNullOrEmpty(Comments);
		}

		public virtual bool Equals(BatchCommand other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return GlobalId.Equals(other.GlobalId);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// Requires the exact runtime type, unlike Equals(BatchCommand), which also accepts a
			// subclass instance.
			if (obj.GetType() != GetType())
			{
				return false;
			}

			return Equals((BatchCommand)obj);
		}

		public override int GetHashCode()
		{
			return GlobalId.GetHashCode();
		}
	}
}
