namespace BelviLix.Plugins.SH.UI
{
    /// <summary>Writes an edited property back into the object it describes.</summary>
    public delegate void ValueChanged(object obj, Property property);

    /// <summary>Tells the dialog that a property of its grid was edited.</summary>
    public delegate void PropertyChanged(Property property);
}
