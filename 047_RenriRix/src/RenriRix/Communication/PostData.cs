namespace RenriRix.Communication
{
    /// <summary>
    /// One body to post to the catalogue when the browser opens, as raw bytes.
    /// </summary>
    public class PostData
    {
        public PostData(byte[] raw)
        {
            Raw = raw;
        }

        public byte[] Raw { get; }
    }
}
