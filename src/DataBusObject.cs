namespace TellaDor
{
    /// <summary>
    /// A value written to the data bus under its key.
    /// </summary>
    public class DataBusObject
    {
        public DataBusKey Id { get; private set; }
        public object Value { get; private set; }

        public DataBusObject(DataBusKey id, object value)
        {
            Id = id;
            Value = value;
        }
    }
}
