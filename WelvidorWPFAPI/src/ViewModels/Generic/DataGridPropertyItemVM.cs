namespace Welvidor.WPFAPI.ViewModels.Generic
{
    /// <summary>
    /// A property grid row that carries the object whose value it shows.
    /// </summary>
    public class DataGridPropertyItemVM<T> : DataGridPropertyItemVM
    {
        public DataGridPropertyItemVM(string name, T attachment) : base(name)
        {
            Attachment = attachment;
        }

        public T Attachment { get; set; }
    }
}
