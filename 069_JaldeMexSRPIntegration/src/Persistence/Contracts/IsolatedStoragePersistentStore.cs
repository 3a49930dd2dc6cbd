/*
 * Stores text files in an isolated storage area that a derived class must assign to isoStore,
 * since every method here reads and writes through it. Write replaces a file outright, Append adds
 * a line to an existing file or falls back to Write, and Read returns the whole content. Each
 * public method rejects a null or empty file name with ArgumentNullException.
 */
using JaldeMex.SRP.Integration.Core.Exceptions;
using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace JaldeMex.SRP.Integration.Persistence.Contracts
{
	/// <summary>
	/// Class responsibilities:
	///   Provides abstract contract to persistence store that uses Isolated Storage.
	/// </summary>
	internal abstract class IsolatedStoragePersistentStore : IPersistenceStore
	{
		public IsolatedStorageFile isoStore { get; protected set; }

		protected IsolatedStoragePersistentStore()
		{
			var init = this.isoStore;
		}

		public virtual void Delete(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException("fileName");

			if (this.Exists(fileName))
				this.isoStore.DeleteFile(fileName);
		}

		public virtual bool Exists(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException("fileName");

			// The name is passed as a search pattern, so any matching file, including wildcard
			// matches, counts as existing.
			var isoFiles = this.isoStore.GetFileNames(fileName);

			return ((isoFiles.Length != 0) ? true : false);
		}

		protected virtual bool FreeSpaceAvailable(long dataLengthInBytes)
		{
			return (isoStore.AvailableFreeSpace > dataLengthInBytes);
		}

		public virtual string Read(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException("fileName");

			using (var stream = new IsolatedStorageFileStream(fileName, FileMode.Open, this.isoStore))
			using (var reader = new StreamReader(stream))
			{
				return reader.ReadToEnd();
			}
		}

		public virtual void Write(string fileName, string data)
		{
			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException("fileName");

			if (string.IsNullOrEmpty(data))
				throw new ArgumentNullException("data");

			// Removing an existing file first is required because FileMode.CreateNew throws when
			// the file is already there.
			if (this.Exists(fileName))
				this.Delete(fileName);

			var stream = new IsolatedStorageFileStream(fileName, FileMode.CreateNew, this.isoStore);

			if (this.FreeSpaceAvailable(stream.Length))
			{
				using (var writer = new StreamWriter(stream))
				{
					// WriteLine stores the data followed by a newline, which Read later returns as
					// part of the content.
					writer.WriteLine(data);
				}
				stream.Dispose();
			}
			else
			{
				stream.Dispose();
				throw new StorageNotAvailableException(
					AppResources.Ex_Msg_Storage_Not_Enough);
			}
		}

		public virtual void Append(string fileName, string data)
		{
			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException("fileName");

			if (string.IsNullOrEmpty(data))
				throw new ArgumentNullException("data");

			// A missing file is created through Write, so the free-space check only applies on
			// that first write and not to later appends.
			if (!this.Exists(fileName))
			{
				this.Write(fileName, data);
				return;
			}

			using (var stream = new IsolatedStorageFileStream(fileName, FileMode.Append, this.isoStore))
			using (var writer = new StreamWriter(stream))
			{
				writer.WriteLine(data);
			}
		}
	}
}
